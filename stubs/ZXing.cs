// Stand-in for the Unity build of ZXing.Net: its non-generic BarcodeReader, decoding through the real
// ZXing.Net package.
namespace ZXing { public class BarcodeReader : BarcodeReaderGeneric { } }
