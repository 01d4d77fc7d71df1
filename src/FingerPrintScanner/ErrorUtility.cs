/*
 * Translates SDK result codes into short display texts for the reader and the activity; a code
 * with no case gets an empty string.
 */
using Com.Morpho.Morphosmart.Sdk;

namespace XamarinPOC1.FingerPrintScanner
{
    /// <summary>
    /// Keeps no state, so callers create a new instance for each message.
    /// </summary>
    class ErrorUtility
    {


        /// <summary>
        /// Callers append this text to a prefix and usually to the numeric code, such as the reboot
        /// message in initialiseScannerCompact or the error lines in MainActivity, so the code
        /// stays visible even when the text is empty.
        /// </summary>
        public string ErrorMessage(int resultCode)
        {

            // Each case label casts an ErrorCodes member to int; because C# rejects duplicate case
            // values, every listed member must map to its own number.
            switch (resultCode)
            {
                case (int)ErrorCodes.MorphoOK:
                    return ("No Error");

                case (int)ErrorCodes.MorphoError:
                    return ("Internal Error");

                case (int)ErrorCodes.MorphoErrorProtocol:
                    return ("Protocol Error");

                // scannerInformation shows this text after "Error: " when its total-record query
                // fails with this code.
                case (int)ErrorCodes.MorphoErrorCom:
                    return ("Connection Error - Could not connect to sensor");

                case (int)ErrorCodes.MorphoErrorCommClose:
                    return ("Communication Close Error");

                case (int)ErrorCodes.ErrorBadParameter:
                    return ("Bad Parameter");

                case (int)ErrorCodes.MorphoErrorAlloc:
                    return ("PC Memory Error");

                case (int)ErrorCodes.MorphoErrorMemory:
                    return ("Device Memory Error");

                // readFingers passes Identify's code to identifiedUser, so when identification
                // returns this code, MainActivity shows this text with the code.
                case (int)ErrorCodes.MorphoErrorNoHit:
                    return ("No Hit");

                case (int)ErrorCodes.MorphoErrorStatus:
                    return ("Status Error");

                case (int)ErrorCodes.MorphoErrorFull:
                    return ("Sensor Database Full");

                case (int)ErrorCodes.MorphoErrorEmpty:
                    return ("Sensor Database Empty");

                case (int)ErrorCodes.ErrorUserAlreadyEnroll:
                    return ("Error - User Already Enrolled");

                // getOrGenerateDatabase creates a database on this code instead of showing it;
                // scannerInformation can still display it when its query returns it.
                case (int)ErrorCodes.ErrorDatabaseNotFound:
                    return ("Database Not Found");

                case (int)ErrorCodes.ErrorDatabaseAlreadyExists:
                    return ("Database Already Exists Error");

                case (int)ErrorCodes.ErrorNoDatabase:
                    return ("No Associated Database");

                case (int)ErrorCodes.ErrorNoDevice:
                    return ("No Associated Device");

                case (int)ErrorCodes.ErrorTemplate:
                    return ("Template is not valid");

                case (int)ErrorCodes.ErrorNotImplemented:
                    return ("Not Implemented Error");

                // Capture and Identify both take their timeout of 30 from fingerPrintSensorValues.
                case (int)ErrorCodes.ErrorTimeOut:
                    return ("Function Timed Out");

                case (int)ErrorCodes.ErrorNoRegisteredTemplate:
                    return ("No Registered Template");

                case (int)ErrorCodes.ErrorFieldNotFound:
                    return ("Field Not Found");

                case (int)ErrorCodes.ErrorClassCorrupted:
                    return ("Class Corrupted Error");

                case (int)ErrorCodes.ErrorMaxTemplatesReached:
                    return ("Too many templates");

                case (int)ErrorCodes.ErrorMaxFieldsReached:
                    return ("Too many Fields");

                case (int)ErrorCodes.ErrorBadTemplateMix:
                    return ("Mixed Template Error");

                case (int)ErrorCodes.ErrorCommandAborted:
                    return ("Command Aborted");

                case (int)ErrorCodes.ErrorInvalidPkFormat:
                    return ("Invalid PK Format");

                case (int)ErrorCodes.ErrorUserAlreadyHasSameFinger:
                    return ("Same Finger twice.");

                case (int)ErrorCodes.ErrorOutOfField:
                    return ("Out of Field Error.");

                case (int)ErrorCodes.ErrorInvalidUserID:
                    return ("Invalid User ID.");

                case (int)ErrorCodes.ErrorInvalidUserData:
                    return ("Invalid User Data.");

                case (int)ErrorCodes.ErrorInvalidField:
                    return ("Invalid Field.");

                case (int)ErrorCodes.ErrorUserNotFound:
                    return ("User Not Found.");

                case (int)ErrorCodes.ErrorComNotOpen:
                    return ("Com not open.");

                case (int)ErrorCodes.ErrorELTAlreadyPresent:
                    return ("ELT already present.");

                case (int)ErrorCodes.ErrorDBQueryFirst:
                    return ("No Call to Database Query First");

                case (int)ErrorCodes.ErrorUser:
                    return ("Error:User.");

                case (int)ErrorCodes.ErrorBadCompression:
                    return ("Bad Compression.");

                case (int)ErrorCodes.ErrorSecurity:
                    return ("Security issue.");

                case (int)ErrorCodes.ErrorCertificateUnknown:
                    return ("Certificate Unknown.");

                case (int)ErrorCodes.ErrorClass:
                    return ("Invalid Class.");

                case (int)ErrorCodes.ErrorDeviceNameNotRecognized:
                    return ("Device name not recognised.");

                case (int)ErrorCodes.ErrorCertificateInvalid:
                    return ("Certificate Invalid.");

                case (int)ErrorCodes.ErrorSignerId:
                    return ("Signer ID error.");

                case (int)ErrorCodes.ErrorSignerIdInvalid:
                    return ("Signer ID Invalid.");

                case (int)ErrorCodes.ErrorFfd:
                    return ("ffd.");

                case (int)ErrorCodes.MorphoMaxFAR5000Reached:
                    return ("Moist Finger or sensor is wet.");

                case (int)ErrorCodes.ErrorNoServer:
                    return ("No Server.");

                case (int)ErrorCodes.ErrorOTPNotInitialized:
                    return ("OTP Not Initialized");

                case (int)ErrorCodes.ErrorOTPPinRequired:
                    return ("OTP Pin Required");

                case (int)ErrorCodes.ErrorOTPReenroll:
                    return ("OTP Reenroll not allowed");

                case (int)ErrorCodes.ErrorOTPEnrollFailed:
                    return ("OTP Enroll failed");

                case (int)ErrorCodes.ErrorOTPIdentifyFailed:
                    return ("OTP Identify failed");

                case (int)ErrorCodes.ErrorNoMoreOTP:
                    return ("No more OTP");

                case (int)ErrorCodes.ErrorOTPNoHit:
                    return ("OTP No Hits");

                case (int)ErrorCodes.ErrorOTPEnrollRequired:
                    return ("OTP Enroll Required");

                case (int)ErrorCodes.ErrorLocked:
                    return ("Sensor Locked");

                case (int)ErrorCodes.ErrorNotLocked:
                    return ("Sensor Not Locked");

                case (int)ErrorCodes.ErrorOTPLockGenOTP:
                    return ("OTP Lock Gen OTP");

                case (int)ErrorCodes.ErrorOTPLockSetParams:
                    return ("OTP Lock Set Parameters");

                case (int)ErrorCodes.ErrorOTPLockEnroll:
                    return ("OTP Lock Enroll");

                case (int)ErrorCodes.ErrorSecurityMismatchFVP:
                    return ("FVP Minutiae Security Mismatch");

                case (int)ErrorCodes.ErrorFingerMisplacedOrWithdrawn:
                    return ("FVP Finger Misplaced Or Withdrawn");

                case (int)ErrorCodes.ErrorLicenseMissing:
                    return ("License Missing");

                case (int)ErrorCodes.ErrorSecurityMismatch:
                    return ("Security Level Mismatch (advanced)");

                // captureTemplate passes any failed Capture code here, so this text reaches the
                // feedback view when enrollment ends with this code.
                case (int)ErrorCodes.ErrorPoorQuality:
                    return ("Poor Final FingerPrint Quality");

                case (int)ErrorCodes.ErrorFFDLiveFingerDetection:
                    return ("FFD Finger Misplaced");

                case (int)ErrorCodes.ErrorKeyNotFound:
                    return ("Key Not Found");

                case (int)ErrorCodes.ErrorWSQCompressionRatio:
                    return ("WSQ Compression Ratio");

                case (int)ErrorCodes.ErrorAdvancedSecurityLevelsNotAvailable:
                    return ("Advanced Security Level Not Available");

                case (int)ErrorCodes.ErrorNotAvailable:
                    return ("Unavailable");

                case (int)ErrorCodes.MorphoErrorResumeCondition:
                    return ("Resume Connection");

                case (int)ErrorCodes.MorphoErrorResumeAlreadyStarted:
                    return ("Resume Connection Already Started");

                case (int)ErrorCodes.UsbManagerPermissionDenied:
                    return ("USB permission denied");

                case (int)ErrorCodes.UsbManagerNotInstatiated:
                    return ("Class not instantiated");

                case (int)ErrorCodes.ErrorPermissionCannotBeGranted:
                    return ("Cant grant USB permission");

                // The empty default keeps callers' concatenations well formed; for example,
                // MainActivity then shows "Error:   Code: " followed by the number.
                default:
                    return ("");
            }

        }
    }
}
