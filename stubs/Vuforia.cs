// Stand-in for Vuforia's camera, a device: the grayscale frame it gives is what the host holds before
// it (Hold: a QR code drawn with ZXing.Net's writer), null until that format is set and while it sees nothing.
using ZXing;
using ZXing.QrCode;

namespace Vuforia
{
    public class Image
    {
        public enum PIXEL_FORMAT { UNKNOWN_FORMAT, RGB565, RGB888, GRAYSCALE, YUV, RGBA8888 }

        public byte[] Pixels { get; set; }
        public int BufferWidth { get; set; }
        public int BufferHeight { get; set; }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public static CameraDevice Instance { get; internal set; } = new CameraDevice();

        bool grayscale;
        Image seen;

        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
        {
            if (format == Image.PIXEL_FORMAT.GRAYSCALE) grayscale = enabled;
            return format == Image.PIXEL_FORMAT.GRAYSCALE;
        }

        public bool SetFocusMode(FocusMode mode) { return true; }

        public Image GetCameraImage(Image.PIXEL_FORMAT format) { return grayscale && format == Image.PIXEL_FORMAT.GRAYSCALE ? seen : null; }

        // The host holds a QR code of text before the camera; null takes it away.
        public void Hold(string text)
        {
            if (text == null)
            {
                seen = null;
                return;
            }
            var code = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 240, 240);
            var pixels = new byte[code.Width * code.Height];
            for (int y = 0; y < code.Height; y++)
                for (int x = 0; x < code.Width; x++) pixels[y * code.Width + x] = code[x, y] ? (byte)0 : (byte)255;
            seen = new Image { Pixels = pixels, BufferWidth = code.Width, BufferHeight = code.Height };
        }
    }
}
