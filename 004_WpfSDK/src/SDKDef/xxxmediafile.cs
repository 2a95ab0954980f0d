/*
 * Media file kinds numbered 0 to 4; jpgx was given the last number.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxmediafile
        {
            bmpx = (0),
            pngx = (1),
            stream = (2),
            mp4 = (3),
            jpgx = (4),
        }
}
