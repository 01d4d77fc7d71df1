/*
 * Drives a USB fingerprint sensor through the Morpho SDK: it opens the first USB device, fetches
 * or creates database 0, and runs identification and enrollment on thread-pool threads.
 * Initialisation queues the device open and polls shared flags for about five seconds before the
 * database step. Scans mark the reader busy and return at once. The SDK then reports to Update,
 * which forwards text and images, with the shared quality and fingerindex values, to the stored
 * IFingerPrintUpdate.
 */
using System;
using Android.App;
using Android.Graphics;

using Com.Morpho.Morphosmart.Sdk;
using Com.Morpho.Android.Usb;

using Android.Hardware.Usb;
using Android.Content;
using Android.OS;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using XamarinPOC1.FingerPrintScanner;

namespace XamarinPOC1
{

	interface IFingerPrintReader

	{
		String scannerInformation(Activity activity);
		int readFinger(IFingerPrintUpdate UpdateInterface, Activity activity);
		int captureTemplate(IFingerPrintUpdate UpdateInterface, Activity activity);
		bool deviceInUse();

	}

	/// <summary>
	/// Deriving from Java.Lang.Object lets the reader act as a Java observer for Capture, Identify
	/// and RebootSoft, whose callbacks then arrive in Update.
	/// </summary>
	class FingerPrintReader : Java.Lang.Object,IFingerPrintReader, Java.Util.IObserver
	{


		/// <summary>
		/// Reopens the first USB device and, only if that succeeds, requests a soft reboot with no
		/// observer, so nothing reports when the reboot ends and the database is not fetched again.
		/// </summary>
		public void softReset (Activity activity)

		{
			// create a usb manager 
			USBManager manager = USBManager.Instance;
			manager.Initialize (activity, "com.morpho.morphosample.USB_ACTION");

			bool hasPermission = manager.IsDevicesHasPermission;

			Java.Lang.Integer deviceIndex = new  Java.Lang.Integer (0);
			morphoDevice.InitUsbDevicesNameEnum (deviceIndex);
			String DeviceName = morphoDevice.GetUsbDeviceName (0);

			morphoDevice.CloseDevice ();

			if (morphoDevice.OpenUsbDevice (DeviceName, 0) == (int)ErrorCodes.MorphoOK) {
				morphoDevice.RebootSoft (30, null);
			}
		}


		public Boolean initialiseScanner(Activity activity, IFingerPrintUpdate updateInterface)
		{
			// The callback is stored first because a failed initialisation reports through
			// sendCallbackMessage, which calls UpdateInterface.
			UpdateInterface = updateInterface;
			return initialiseScanner(activity);

		}

		private Boolean initialiseScanner (Activity activity)
		{

			// create a usb manager 
			USBManager manager = USBManager.Instance;
			manager.Initialize (activity, "com.morpho.morphosample.USB_ACTION");

			bool hasPermission = manager.IsDevicesHasPermission;

			return initialiseScannerCompact ();

		}



		/// <summary>
		/// Returns true only if the device opened and getOrGenerateDatabase succeeded within the
		/// polling window. Example: if the open takes 1.2 s, a flag is seen near loop 12; if no
		/// flag is ever set, the loop ends at 50, after about five seconds. Update's cast-failure
		/// handlers also call this method, and it blocks the SDK callback thread while it polls.
		/// </summary>
		private Boolean initialiseScannerCompact()
		{
			// Clear the flags of an earlier attempt, so the loop waits for this one.
			scannerInitialised = false;
			scannerInitialiseError = false;

			// Process in background
			ThreadPool.QueueUserWorkItem (o => initialiseScannerBackground());

			// loop until background thread finishes
			int loop = 0;
			while (!scannerInitialiseError && !scannerInitialised && loop < 50) {
				loop++;
				Java.Lang.Thread.Sleep (100);

				 

			}



			// Only a full run of 50 waits gets here, and that timeout is then treated as an error.
			if (loop > 49) {
				scannerInitialiseError = true;

			}

			if (scannerInitialised) {

				// if scanner has been initialised then check/create database

				return (getOrGenerateDatabase ());

			}

			// reboot is never cleared, so each reader tries at most one soft reboot; later
			// failures on the same reader just return false.
			if (scannerInitialiseError && !reboot) {
				ErrorUtility errorMessage = new ErrorUtility ();
				sendCallbackMessage ("Initialise failure - rebooting - " + scannerErrorCode + " " + errorMessage.ErrorMessage (scannerErrorCode));

				// something has failed which may be due to the sensor device being shutdown automatically, lets reboot it and try again!

				reboot = true;
				// With this as observer, reboot callbacks reach Update, whose cast-failure
				// handlers run initialisation again.
				morphoDevice.RebootSoft (30, this);



			}

			return false;


		}


		/// <summary>
		/// Sets exactly one of the two flags and keeps the raw open result in scannerErrorCode for
		/// the failure message. readFingers calls it directly on its own worker thread rather than
		/// through the pool.
		/// </summary>
		private void initialiseScannerBackground(){

			Java.Lang.Integer deviceIndex = new  Java.Lang.Integer (0);
			morphoDevice.InitUsbDevicesNameEnum (deviceIndex);
			String DeviceName = morphoDevice.GetUsbDeviceName (0);

			morphoDevice.CloseDevice ();

			scannerErrorCode = morphoDevice.OpenUsbDevice (DeviceName, 0);

			if (scannerErrorCode == (int)ErrorCodes.MorphoOK) {
				scannerInitialised = true;

			} else {

				scannerInitialiseError = true;

			}

		}

		/// <summary>
		/// Loads database 0 into morphoDatabase. If the device reports none, it adds two public
		/// fields and creates 5000 records of 2 fingers with PK_COMP templates, the same type
		/// insertUser later sets on each template. Any other error, or a failed create, returns
		/// false.
		/// </summary>
		private Boolean getOrGenerateDatabase()
		{
			int result = morphoDevice.GetDatabase (0, morphoDatabase);

			if (result == (int)ErrorCodes.MorphoOK) {
				return true;

			} else if (result == (int) ErrorCodes.ErrorDatabaseNotFound) {

				Java.Lang.Integer fieldIndex = Java.Lang.Integer.ValueOf (0);
				MorphoField field = new MorphoField ();


				field.Name = "First";
				field.MaxSize = 15;
				field.FieldAttribute = FieldAttribute.MorphoPublicField;
				morphoDatabase.PutField (field, fieldIndex);

				field = new MorphoField ();
				field.Name = "Last";
				field.MaxSize = 15;
				field.FieldAttribute = FieldAttribute.MorphoPublicField;
				morphoDatabase.PutField (field, fieldIndex);

				int recordNumber = 5000;
				int fingerNumber = 2;

				if (morphoDatabase.DbCreate (recordNumber, fingerNumber, TemplateType.MorphoPkComp) == (int)ErrorCodes.MorphoOK) {
					return true;
				}

			} 
			return false;
		}



		//-----------------------------------------------------------------------
		// Background Process for Reading Fingers


		private void readFingers()
		{

			fingerindex = 0;
			quality = 100;
			MorphoUser matchingUser = new MorphoUser ();

			// Identify blocks this worker until it returns; its settings come from
			// FingerIdentifyValues and its progress reaches Update through this observer.
			FingerIdentifyValues fivalues = new FingerIdentifyValues ();



			// Start identification against the device database
			// Progress is reported through Update with CallbackMessage objects

			int result = morphoDatabase.Identify (fivalues.timeout,
				fivalues.FAR,
				fivalues.coder,
				fivalues.detectModeChoice,
				fivalues.matchingStrategy,
				fivalues.callbackMask,
				this, 
				new ResultMatching (), 
				matchingUser);


			if (result == (int)ErrorCodes.MorphoOK) {

				// On a match, field 0 of the user is reported as the ID; otherwise an empty ID
				// goes with the code, and MainActivity shows the error.
				UpdateInterface.identifiedUser (result, (matchingUser.GetField (0)));

			} else {

				UpdateInterface.identifiedUser (result, "");
			}


			// Close Device after Identification
			morphoDevice.CloseDevice ();

			// reopen and check the device in case anything crashed.
			initialiseScannerBackground();
			// Cleared only after the close and reopen, so the activity's busy check refuses new
			// scans for the whole cycle; the reopen does not fetch the database.
			inUse = false;
		}



		/// <summary>
		/// Returns MorphoOK whatever the scan later does; the outcome arrives through
		/// identifiedUser.
		/// </summary>
		public int readFinger(IFingerPrintUpdate UpdateInterface, Activity activity)
		{
			this.UpdateInterface = UpdateInterface;
			inUse = true;

			ThreadPool.QueueUserWorkItem (o => readFingers());

			return (int)ErrorCodes.MorphoOK;

		}

		/// <summary>
		/// Runs on the caller's thread; only the total-record call's result decides between the
		/// error text and the summary.
		/// </summary>
		public String scannerInformation(Activity activity)
		{
			Java.Lang.Integer fieldMaxRecord = new Java.Lang.Integer (0);
			Java.Lang.Long totalRecords = new Java.Lang.Long (0);
			Java.Lang.Long currentRecords = new Java.Lang.Long (0);
			Java.Lang.Integer fingersRecords = new Java.Lang.Integer (0);
			Java.Lang.Long freeRecords = new Java.Lang.Long (0);


			// Returns the number of records in the database
			int result = morphoDatabase.GetNbTotalRecord (totalRecords);

			// return the number of records used in the database
			morphoDatabase.GetNbUsedRecord (currentRecords);
			morphoDatabase.GetMaxUser (fieldMaxRecord, fingersRecords);
			morphoDatabase.GetNbFreeRecord (freeRecords);

			// Without a connection or database the counts stay 0, so the error is shown instead.
			if (result != (int)ErrorCodes.MorphoOK) {
				return "Error: " + new ErrorUtility ().ErrorMessage (result) + "  Code: " + result;
			}

			// Example: with 0 used, a maximum of 5000 and 4990 free, currentRecords becomes 5000 -
			// 4990 = 10; if any condition fails, the count stays as read.
			if ((currentRecords.LongValue() == 0) && (fieldMaxRecord.IntValue () > 0) && ( freeRecords.LongValue() > 0)) {

				// a bit of a hack to get round this library not initialising the counters properly
				currentRecords = Java.Lang.Long.ValueOf ( fieldMaxRecord.IntValue() - (freeRecords.IntValue()));

			}
			// The placeholders do not follow argument order: {2} is fingers per record, then {0}
			// the maximum, {1} current and {3} free.
			return String.Format ("Success - Fingers per Record: {2}   Max Records:{0}   Current Records: {1}   Free Records: {3}", fieldMaxRecord, currentRecords, fingersRecords, freeRecords);
		}

		/// <summary>
		/// Returns MorphoOK straight away. Images and quality arrive later through
		/// captureTemplateBitmap and updateImageView, and so does a failed capture's error code.
		/// </summary>
		public int captureTemplate(IFingerPrintUpdate UpdateInterface, Activity activity)
		{
			this.UpdateInterface = UpdateInterface;
			inUse = true;

			// inUse is set before queueing, so a second press while the capture still waits in the
			// pool is refused.
			ThreadPool.QueueUserWorkItem (o => captureTemplate());


			return (int)ErrorCodes.MorphoOK;
		}

		/// <summary>
		/// Builds a user under a new ID, sets fields 1 and 2 to the names, attaches each template
		/// and stores the user. Each step runs only while result is MorphoOK, so the first failure
		/// skips the rest; the result is not returned.
		/// </summary>
		private void insertUser(String firstName, String lastName, List<byte[]>templateByteList, String userId)
		{

			String morphoUserID = getNewIDString ();
			int fieldIndexFirstName = 1;

			int fieldIndexLastName = 2;

			int result;
			MorphoUser user = new MorphoUser();

			result = morphoDatabase.GetUser(morphoUserID, user);

			if (result == (int)ErrorCodes.MorphoOK)
			{
			
				result = user.PutField(fieldIndexFirstName, firstName);
			}
			if (result == (int)ErrorCodes.MorphoOK)
			{
			
				result = user.PutField(fieldIndexLastName, lastName);
			}
			if (result == (int)ErrorCodes.MorphoOK)
			{
				Java.Lang.Integer templateIndex = new Java.Lang.Integer(0);

				if (templateByteList != null && templateByteList.Count > 0)
				{
					for (int i = 0; i < templateByteList.Count && result == (int)ErrorCodes.MorphoOK; i++)
					{
						Template template = new Template();
						template.SetData(templateByteList.ElementAt(i));
						template.SetTemplateType(TemplateType.MorphoPkComp.Code);
						if ((template.TemplateType!=null))
						{
							result = user.PutTemplate(template, templateIndex);
						}

					}
				}
			}

			if (result == (int)ErrorCodes.MorphoOK)
			{

				user.SetNoCheckOnTemplateForDBStore(true);
				result = user.DbStore();
			}
		}

		/// <summary>
		/// Joins the used-record count plus one with the local time as HHmm, so 7 used records at
		/// 14:05 give "8" + "1405" = "81405".
		/// </summary>
		private String getNewIDString()
		{

			Java.Lang.Long recordNumber = Java.Lang.Long.ValueOf (0);


			morphoDatabase.GetNbUsedRecord(recordNumber);

			// Calculate newRecordNumber given current records, so even if record deleted it wil get at least that record number
			int newRecordNumber = Java.Lang.Integer.ParseInt( recordNumber.ToString());
			newRecordNumber++;

			// Get a time stamp to ensure that we have a unique identifier

			DateTime localDate = DateTime.Now;
			String timestamp = localDate.ToString("HHmm");

			String newUserID = newRecordNumber.ToString() + timestamp;

			return (newUserID);

		}

		/// <summary>
		/// Capture blocks this worker with the FingerEnrollmentValues settings. On success, each
		/// template's image, when present, goes out with its quality, and all templates are stored
		/// as one user with empty names. On failure, the error text and code go out. inUse is
		/// cleared either way.
		/// </summary>
		private void captureTemplate()
		{
			fingerindex = 0;
			quality = 100;
			TemplateList templatelist = new TemplateList();
			templatelist.ActivateFullImageRetrieving = true;

			FingerEnrollmentValues fevalues = new FingerEnrollmentValues ();

			int result = morphoDevice.Capture (fevalues.timeout,
				fevalues.acquistionThreshold,
				fevalues.advancedSecurityLevelsRequired,
				fevalues.fingerNumber,
				fevalues.templateType,
				fevalues.templateFVPType,
				fevalues.maxSizeTemplate,
				fevalues.enrollmentType,
				fevalues.latentDetection,
				fevalues.coder,
				fevalues.detectModeChoice,
				templatelist,
				fevalues.callBackMask,
				this);

			if (result == (int)ErrorCodes.MorphoOK)
			{

				int templateCount = templatelist.NbTemplate;

				List<Template> templateList = new List<Template>();

				for (int i = 0; i < templateCount; i++)
				{

					Template template = templatelist.GetTemplate(i);
					template.GetData ();

					MorphoImage morphoImageFinal = templatelist.GetImage(i);

					templateList.Add (template);

					int templateQuality = template.TemplateQuality;
					// may need this at some stage

					String quality = Java.Lang.Integer.ToString (templateQuality);



					if (morphoImageFinal != null)
					{

						Bitmap templateBitmap = bitmapAdvancedFromMorphoImage (morphoImageFinal);
						UpdateInterface.captureTemplateBitmap (templateBitmap, templateQuality);
					}
				}

				insertUser ("", "", templateList.Select (t => t.GetData ()).ToList (), null);
			}
			else
			{
				// A failed capture shows its error text as feedback and its code in the quality text.
				UpdateInterface.updateImageView (null, new ErrorUtility ().ErrorMessage (result), result, fingerindex);
			}
			inUse = false;

		}


		/// <summary>
		/// Expands each gray byte into four ARGB_8888 bytes: the gray value three times, then 255
		/// for opacity, so 0x80 becomes 80 80 80 FF. The buffer must hold width × height bytes to
		/// fill the bitmap.
		/// </summary>
		private Bitmap bitmapAdvancedFromMorphoImage(MorphoImage morphoImage)
		{
			byte[] lFingerBuffer = morphoImage.GetImage();
			int lWidth = morphoImage.MorphoImageHeader.NbColumn;
			int lHeight = morphoImage.MorphoImageHeader.NbRow;



			byte[] lMorphoImageColor = new byte[lFingerBuffer.Length * 4];

			for (int i = 0; i < lFingerBuffer.Length; i++)
			{
				lMorphoImageColor[i * 4] = (lMorphoImageColor[i * 4 + 1] = (lMorphoImageColor[i * 4 + 2] = lFingerBuffer[i]));
				lMorphoImageColor[i * 4 + 3] = 255;
			}

			 
			Bitmap newBitmap = Bitmap.CreateBitmap(lWidth, lHeight, Bitmap.Config.Argb8888);

			newBitmap.CopyPixelsFromBuffer(Java.Nio.ByteBuffer.Wrap(lMorphoImageColor));

			 
			return newBitmap;


		}



		// -----------------------------------------------------------
		// Update


		public void Update(Java.Util.Observable observable, Java.Lang.Object data)
		{
			// Called on the SDK's thread during Identify, Capture and RebootSoft; text and image
			// work is queued so this returns quickly, while quality is stored directly.
			try
			{

			

				// Data that is not a CallbackMessage, or a quality Message that cannot convert to
				// int, leads to the reinitialisation in the handlers below.
				CallbackMessage message = (CallbackMessage)data;


				switch (message.MessageType)
				{
				case (int)MessageType.InformationMsg: // step only

					//Call back display method on other thread
					ThreadPool.QueueUserWorkItem(o1 => messageUpdate(message));
					break;

				case(int)MessageType.ImageMsg: // Image is sent only during a capture

					
					//Call back display method on other thread
					ThreadPool.QueueUserWorkItem(o1 => imageUpdate(message));
					break;

				case (int)MessageType.QualityMsg: // Quality is sent only during a capture
					quality = (int)message.Message;
					break;
				}
			}
			catch (Java.Lang.ClassCastException)
			{
				initialiseScannerCompact ();
			}
			catch (InvalidCastException)
			{
				initialiseScannerCompact ();
			}

			catch (Exception e)
			{  // errors from unknown sources are rethrown
				throw (e);
			}



		}

		/// <summary>
		/// Codes without a case leave the text empty, so nothing is sent. Each acquisition success
		/// advances fingerindex, which picks MainActivity's image slot; for example, it moves 0, 1,
		/// 2 over a three-acquisition enrollment.
		/// </summary>
		private void messageUpdate(CallbackMessage message)
		{
			int info=0;
			// find step
			try{
				// A non-integer Message falls back to 0 instead of ending the handler.
				info = (int)message.Message;
			}
			catch (InvalidCastException){
				info = 0;
			}

			String instruction = "";

			switch (info)
			{
			case (int)InfoCode.MorphoInfoPreview:
				instruction = "Place Finger For Acquisition";
				break;
			case (int)InfoCode.MorphoInfoMoveRight:
				instruction = "Move Finger Right";
				break;

			case (int)InfoCode.MorphoInfoMoveLeft:
				instruction = "Move Finger Left";
				break;

			case (int)InfoCode.MorphoInfoMoveDown:
				instruction = "Move Finger Down";
				break;

			case (int)InfoCode.MorphoInfoMoveUp:
				instruction = "Move Finger Up";
				break;
			case (int)InfoCode.MorphoInfoPressHarder:
				instruction = "Press Harder";
				break;

			case (int)InfoCode.MorphoInfoRemoveLatent:
				instruction = "Remove Latent";
				break;

			case (int)InfoCode.MorphoInfoAcquisitionSuccess: // fingerprint capture done
				instruction = "Finger Capture Complete";
				fingerindex++;
				break;
			}

			if (instruction.Length > 0)
			{
				sendCallbackMessage(instruction);
			}

		}


		/// <summary>
		/// A null parse drops the frame; otherwise the gray pixels fill an Alpha8 bitmap, one byte
		/// per pixel, NbColumn wide and NbRow high.
		/// </summary>
		private void imageUpdate(CallbackMessage message)
		{
			byte[] imageArray = (byte[])message.Message;
			int lenHeaderAIP = 12;

			byte[] rawImage = new Byte[imageArray.Length - lenHeaderAIP];

			MorphoImage morphoImage = MorphoImage.GetMorphoImageFromLive(imageArray);

			if (morphoImage != null)
			{

				int row = morphoImage.MorphoImageHeader.NbRow;
				int col = morphoImage.MorphoImageHeader.NbColumn;

				System.Array.Copy(imageArray, lenHeaderAIP, rawImage, 0, imageArray.Length - lenHeaderAIP);
				Bitmap lBitmap = Bitmap.CreateBitmap(col, row, Bitmap.Config.Alpha8);
				lBitmap.CopyPixelsFromBuffer(Java.Nio.ByteBuffer.Wrap(morphoImage.GetImage(), 0, morphoImage.GetImage().Length));
				// pass image update back to main activity
				sendCallbackImage(lBitmap);
			}


		}


	

		private void sendCallbackImage(Bitmap imageBmp)
		{
			UpdateInterface.updateImageView(imageBmp, null, quality, fingerindex);
		}


		private void sendCallbackMessage(String callbackMessage)
		{
			
			UpdateInterface.updateImageView (null, callbackMessage, quality, fingerindex);
		}

		public Boolean deviceInUse()
		{
			return inUse;
		}



		/// <summary>
		/// Closes the device and drops the database reference; the reader is not reopened, so
		/// MainActivity creates a new one on resume.
		/// </summary>
		public void close()
		{
			if (morphoDevice!=null) {

				morphoDevice.CloseDevice ();
			}
			if (morphoDatabase != null) {
				morphoDatabase = null;
			
			}
		}

		// Moprpho related variables
		private MorphoDevice morphoDevice = new MorphoDevice();
		private MorphoDatabase morphoDatabase = new MorphoDatabase();
		private String errorMessage = "";
		/// <summary>
		/// The latest caller of initialiseScanner, readFinger or captureTemplate receives every
		/// later callback.
		/// </summary>
		private IFingerPrintUpdate UpdateInterface;

		// process variables
		private int quality = 100;
		private int fingerindex = 0;

		private Boolean scannerInitialised = false;
		private Boolean scannerInitialiseError = false;
		private int scannerErrorCode = -1;

		private Boolean reboot = false;

		private Boolean inUse = false;

	}
}
