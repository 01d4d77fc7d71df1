using Android.Graphics;

using Com.Morpho.Morphosmart.Sdk;
using Android.Widget;
using Android.Hardware.Usb;
using Android.Content;

namespace XamarinPOC1.FingerPrintScanner
{
    /// <summary>
    /// Arguments for MorphoDatabase.Identify. Only command and image callbacks are requested, so no
    /// quality messages arrive while identifying.
    /// </summary>
    class FingerIdentifyValues : fingerPrintSensorValues
    {

        public int FAR = 5;
        /// <summary>
        /// Flags are combined with bitwise OR.
        /// </summary>
        public int detectModeChoice = ((int)DetectionMode.MorphoForceFingerOnTopDetectMode.Value)|((int)DetectionMode.MorphoEnrollDetectMode.Value);
        // There is an option to use advanced security levels - difference with standard is that if the moisture detector fails the scan still dispalys hits
        public MatchingStrategy matchingStrategy = MatchingStrategy.MorphoStandardMatchingStrategy;

        public int callbackMask = (int)CallbackMask.MorphoCallbackCommandCmd.Value | (int)CallbackMask.MorphoCallbackImageCmd.Value;

    }
}
