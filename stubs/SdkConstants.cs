// Stand-in for the constants of the fingerprint sensor's SDK, which cannot be had here: every name that the app
// uses. MorphoOK is 0; the errors are negative and distinct.
namespace Com.Morpho.Morphosmart.Sdk
{
    public static class ErrorCodes
    {
        public const int
            MorphoOK = 0,
            MorphoError = -1,
            MorphoErrorProtocol = -2,
            MorphoErrorCom = -3,
            MorphoErrorCommClose = -4,
            ErrorBadParameter = -5,
            MorphoErrorAlloc = -6,
            MorphoErrorMemory = -7,
            MorphoErrorNoHit = -8,
            MorphoErrorStatus = -9,
            MorphoErrorFull = -10,
            MorphoErrorEmpty = -11,
            ErrorUserAlreadyEnroll = -12,
            ErrorDatabaseNotFound = -13,
            ErrorDatabaseAlreadyExists = -14,
            ErrorNoDatabase = -15,
            ErrorNoDevice = -16,
            ErrorTemplate = -17,
            ErrorNotImplemented = -18,
            ErrorTimeOut = -19,
            ErrorNoRegisteredTemplate = -20,
            ErrorFieldNotFound = -21,
            ErrorClassCorrupted = -22,
            ErrorMaxTemplatesReached = -23,
            ErrorMaxFieldsReached = -24,
            ErrorBadTemplateMix = -25,
            ErrorCommandAborted = -26,
            ErrorInvalidPkFormat = -27,
            ErrorUserAlreadyHasSameFinger = -28,
            ErrorOutOfField = -29,
            ErrorInvalidUserID = -30,
            ErrorInvalidUserData = -31,
            ErrorInvalidField = -32,
            ErrorUserNotFound = -33,
            ErrorComNotOpen = -34,
            ErrorELTAlreadyPresent = -35,
            ErrorDBQueryFirst = -36,
            ErrorUser = -37,
            ErrorBadCompression = -38,
            ErrorSecurity = -39,
            ErrorCertificateUnknown = -40,
            ErrorClass = -41,
            ErrorDeviceNameNotRecognized = -42,
            ErrorCertificateInvalid = -43,
            ErrorSignerId = -44,
            ErrorSignerIdInvalid = -45,
            ErrorFfd = -46,
            MorphoMaxFAR5000Reached = -47,
            ErrorNoServer = -48,
            ErrorOTPNotInitialized = -49,
            ErrorOTPPinRequired = -50,
            ErrorOTPReenroll = -51,
            ErrorOTPEnrollFailed = -52,
            ErrorOTPIdentifyFailed = -53,
            ErrorNoMoreOTP = -54,
            ErrorOTPNoHit = -55,
            ErrorOTPEnrollRequired = -56,
            ErrorLocked = -57,
            ErrorNotLocked = -58,
            ErrorOTPLockGenOTP = -59,
            ErrorOTPLockSetParams = -60,
            ErrorOTPLockEnroll = -61,
            ErrorSecurityMismatchFVP = -62,
            ErrorFingerMisplacedOrWithdrawn = -63,
            ErrorLicenseMissing = -64,
            ErrorSecurityMismatch = -65,
            ErrorPoorQuality = -66,
            ErrorFFDLiveFingerDetection = -67,
            ErrorKeyNotFound = -68,
            ErrorWSQCompressionRatio = -69,
            ErrorAdvancedSecurityLevelsNotAvailable = -70,
            ErrorNotAvailable = -71,
            MorphoErrorResumeCondition = -72,
            MorphoErrorResumeAlreadyStarted = -73,
            UsbManagerPermissionDenied = -74,
            UsbManagerNotInstatiated = -75,
            ErrorPermissionCannotBeGranted = -76;
    }

    public static class MessageType
    {
        public const int InformationMsg = 1, ImageMsg = 2, QualityMsg = 3;
    }

    public static class InfoCode
    {
        public const int
            MorphoInfoPreview = 1,
            MorphoInfoMoveRight = 2,
            MorphoInfoMoveLeft = 3,
            MorphoInfoMoveDown = 4,
            MorphoInfoMoveUp = 5,
            MorphoInfoPressHarder = 6,
            MorphoInfoRemoveLatent = 7,
            MorphoInfoAcquisitionSuccess = 8;
    }

    /// <summary>
    /// Bit flags of what a capture or identify reports to its observer.
    /// </summary>
    public sealed class CallbackMask
    {
        public static readonly CallbackMask MorphoCallbackImageCmd = new CallbackMask(1);
        public static readonly CallbackMask MorphoCallbackEnrollmentCmd = new CallbackMask(2);
        public static readonly CallbackMask MorphoCallbackCommandCmd = new CallbackMask(4);
        public static readonly CallbackMask MorphoCallbackCodequality = new CallbackMask(8);
        public static readonly CallbackMask MorphoCallbackDetectquality = new CallbackMask(16);

        CallbackMask(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public sealed class DetectionMode
    {
        public static readonly DetectionMode MorphoEnrollDetectMode = new DetectionMode(1);
        public static readonly DetectionMode MorphoForceFingerOnTopDetectMode = new DetectionMode(2);

        DetectionMode(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public sealed class TemplateType
    {
        public static readonly TemplateType MorphoPkComp = new TemplateType(2);

        TemplateType(int code)
        {
            Code = code;
        }

        public int Code { get; }
    }

    public enum TemplateFVPType { MorphoNoPkFvp }

    /// <summary>
    /// The value is the number of acquisitions of each finger.
    /// </summary>
    public enum EnrollmentType { ThreeAcquisitions = 3 }

    public enum LatentDetection { LatentDetectDisable }

    public enum Coder { MorphoDefaultCoder }

    public enum MatchingStrategy { MorphoStandardMatchingStrategy }

    public enum FieldAttribute { MorphoPublicField }
}
