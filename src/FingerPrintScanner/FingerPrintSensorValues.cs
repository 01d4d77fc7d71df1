/*
 * Timeout and coder shared by the enrollment and identification settings that inherit them.
 */
using Android.Graphics;

using Com.Morpho.Morphosmart.Sdk;
using Android.Widget;
using Android.Hardware.Usb;
using Android.Content;

namespace XamarinPOC1.FingerPrintScanner
{
    class fingerPrintSensorValues
    {
        public int timeout = 30;
        public Coder coder = Coder.MorphoDefaultCoder;
    }
}
