// Stand-in for the EasyCodeScanner plugin, a device: Initialize puts a bridge object into the scene,
// and the native scanner's messages to it (GameObject.SendMessage) raise the events.
using System;
using UnityEngine;

public class EasyCodeScanner
{
    public static event Action<string> OnScannerMessage, OnScannerEvent, OnDecoderMessage;

    public static void Initialize()
    {
        if (!GameObject.Find("EasyCodeScanner")) new GameObject("EasyCodeScanner").AddComponent<Bridge>();
    }

    internal static void Reset() { OnScannerMessage = OnScannerEvent = OnDecoderMessage = null; }

    class Bridge : MonoBehaviour
    {
        void OnScannerMessage(string data) { EasyCodeScanner.OnScannerMessage?.Invoke(data); }

        void OnScannerEvent(string data) { EasyCodeScanner.OnScannerEvent?.Invoke(data); }

        void OnDecoderMessage(string data) { EasyCodeScanner.OnDecoderMessage?.Invoke(data); }
    }
}
