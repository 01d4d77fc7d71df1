/*
 * Hosts the scanner screen: buttons query sensor information, identify a finger, enroll a finger
 * and soft-reset the sensor through one FingerPrintReader. The reader calls back from worker
 * threads, and each IFingerPrintUpdate method hands its arguments to a UI-thread twin through
 * RunOnUiThread. updateMe points at the text view of the last started scan, and verify routes live
 * images either to the main view or to one slot per acquisition. The reader is closed on pause and
 * destroy and replaced with a new one on resume.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Com.Morpho.Morphosmart.Sdk;
using Android.Hardware.Usb;
using Android.Preferences;


namespace XamarinPOC1
{
    /// <summary>
    /// Callbacks a reader uses to report progress; FingerPrintReader calls them from pool threads,
    /// so implementations must move view work to the UI thread.
    /// </summary>
    interface IFingerPrintUpdate
    {
        /// <summary>
        /// captureError carries either the current quality or an error code: the activity shows
        /// negatives as errors, positives as quality, and nothing for 0; counter is the acquisition
        /// index.
        /// </summary>
        void updateImageView(Bitmap imgBitmap, String message, int captureError, int counter);
        void setQuality(int quality, int count);
        void templateQuality(String quality);

        void captureTemplateBitmap(Bitmap templateBitmap, int quality);

        void identifiedUser(int result, String sensorID);

    }

    [Activity(Label = "XamarinPOC1", MainLauncher = true, Icon = "@drawable/icon")]
    public class MainActivity : Activity, IFingerPrintUpdate
    {



        // Handler for update to UI - required to be able to run calls from back ground.

        public void identifiedUser (int result, String sensorID)
        {
            // Android views may only be touched on the UI thread, hence the hop.
            RunOnUiThread(() => identifiedUserUI (result, sensorID));
        }


        private void identifiedUserUI (int result, String sensorID)
        {


            if (result == (int)ErrorCodes.MorphoOK)
            {
                updateMe.Text = "user found - id:" + sensorID;
            }
            else
            {
                // get data back
                FingerPrintScanner.ErrorUtility eUtility = new FingerPrintScanner.ErrorUtility();
                updateMe.Text = "Error: " + eUtility.ErrorMessage(result) + "  Code: " + result;


            }
        }


        int count = 1;

        public void captureTemplateBitmap(Bitmap templateBitmap, int quality)
        {
            RunOnUiThread(() => captureTemplateBitmapUI(templateBitmap, quality));
        }

        /// <summary>
        /// The final template image replaces the main image view, and its quality goes to the last
        /// operation's text view.
        /// </summary>
        private void captureTemplateBitmapUI(Bitmap templateBitmap, int quality)
        {
            imgView.SetImageBitmap(templateBitmap);
            updateMe.Text = "Finger Print Captured with Quality:" + quality;
        }


        /// <summary>
        /// Left empty; quality reaches the screen through updateImageView instead.
        /// </summary>
        public void setQuality(int quality, int count)
        {
        }




        public void templateQuality(String quality)
        {
        }

        public void updateImageView(Bitmap imgBitmap, String message, int captureError, int counter)
        {
            RunOnUiThread(() => updateImageViewUI(imgBitmap, message, captureError, counter));
        }

            /// <summary>
            /// Example: during enrollment a live image with counter 1 goes to imgView2, while
            /// during identification verify sends every image to imgView; a message-only call with
            /// captureError 100 sets the feedback text and "Current Quality: 100".
            /// </summary>
            private void updateImageViewUI(Bitmap imgBitmap, String message, int captureError, int counter)
        {
            if(feedback!=null && message!=null)
                feedback.Text = message;

            if (captureError < 0)
            {
                quality.Text = "Error - Code: " + captureError;
            }
            else if (quality != null && captureError > 0)
            {
                quality.Text = "Current Quality: " + captureError;
            }
            if (imgBitmap != null)
            {
                if (verify && imgView != null)
                {
                    imgView.SetImageBitmap(imgBitmap);

                }
                else { 

                switch (counter)
                {
                    case 0:
                        imgView1.SetImageBitmap(imgBitmap);
                        break;
                    case 1:
                        imgView2.SetImageBitmap(imgBitmap);
                        break;
                    case 2:
                        imgView3.SetImageBitmap(imgBitmap);
                        break;

                    default:
                        imgView.SetImageBitmap(imgBitmap);
                        break;
                     }
               }
            }
        }



        // Variables
        Boolean verify = false;

        private ImageView imgView;
        private ImageView imgView1;
        private ImageView imgView2;
        private ImageView imgView3;

        private TextView updateMe;
        private TextView feedback;
        private TextView quality;

        FingerPrintReader fingerPrintReader;

        protected override void OnCreate(Bundle bundle)
        {

            fingerPrintReader = new FingerPrintReader();

            // Called before SetContentView, so a failure message can arrive while feedback and
            // quality are still null. RunOnUiThread runs the action at once on the UI thread, and
            // the null checks in updateImageViewUI then skip those views. Initialisation also
            // blocks this thread for up to about five seconds of polling.
            fingerPrintReader.initialiseScanner(this, this);


            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);



            // Get our button from the layout resource,
            // and attach an event to it


            Button getInformation = FindViewById<Button>(Resource.Id.button1);
            Button verfiyFinger = FindViewById<Button>(Resource.Id.button2);
            Button recordFinger = FindViewById<Button>(Resource.Id.button3);

            Button softresetButton = FindViewById<Button>(Resource.Id.button4);


            TextView textView = FindViewById<TextView>(Resource.Id.textView1);
            TextView textView2 = FindViewById<TextView>(Resource.Id.textView2);
            TextView textView3 = FindViewById<TextView>(Resource.Id.textView3);

            feedback = FindViewById<TextView>(Resource.Id.textView_sensorfeedback);

            quality = FindViewById<TextView>(Resource.Id.textView_sensorquality);

            imgView = FindViewById<ImageView>(Resource.Id.imageView1);

            imgView1 = FindViewById<ImageView>(Resource.Id.imageView2);

            imgView2 = FindViewById<ImageView>(Resource.Id.imageView3);

            imgView3 = FindViewById<ImageView>(Resource.Id.imageView4);

           



            // scannerInformation runs on the UI thread, and its text replaces textView.
            getInformation.Click += (o, e) =>
            {

                textView.Text = fingerPrintReader.scannerInformation(this);

            };

            verfiyFinger.Click += (o, x) =>
            {
                // Both buttons check whether the device is in use before scanning.
                if (fingerPrintReader.deviceInUse())
                {
                    textView2.Text = "Device In Use - Wait for device to finish and try again";
                    return;

                }
                // verify is set before the scan starts, so the first live image already goes to
                // the main view.
                verify = true;
                updateMe = textView2;
                updateMe.Text = "Scanning Finger";
                

              

               fingerPrintReader.readFinger(this, this);

            };

            recordFinger.Click += (o, x) =>
            {
                if (fingerPrintReader.deviceInUse())
                {
                    textView3.Text = "Device In Use - Wait for device to finish and try again";
                    return;
                }
                verify = false;

                updateMe = textView3;
                updateMe.Text = "Recording finger";

             

                // The return value is always MorphoOK and is ignored; the result comes back
                // through captureTemplateBitmap or updateImageView.
                fingerPrintReader.captureTemplate(this, this);


            };

            softresetButton.Click += (o, x) => 
            {
                fingerPrintReader.softReset(this);
            };

          
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Releases the device whenever the activity leaves the foreground; OnResume creates a
            // new reader.
            fingerPrintReader.close();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            fingerPrintReader.close();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A fresh reader is created on every resume. Together with OnCreate, this means a cold
            // start initialises the scanner twice. The old reader is closed first.
            fingerPrintReader.close();
            fingerPrintReader = new FingerPrintReader();
            fingerPrintReader.initialiseScanner(this, this);
        }


    }
}
