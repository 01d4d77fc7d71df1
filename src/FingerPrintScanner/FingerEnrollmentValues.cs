/*
 * Bundles the Capture arguments for enrollment: one finger, three acquisitions, PK_COMP templates
 * up to 255 in size, no latent detection, and OR-ed detection and callback masks. Timeout and
 * coder come from fingerPrintSensorValues.
 */
using Com.Morpho.Morphosmart.Sdk;

namespace XamarinPOC1.FingerPrintScanner
{
    class FingerEnrollmentValues : fingerPrintSensorValues
    {
        public int acquistionThreshold = 20;
        public int advancedSecurityLevelsRequired = 1;
        public int fingerNumber = 1;
        public TemplateType templateType = TemplateType.MorphoPkComp;
        public TemplateFVPType templateFVPType = TemplateFVPType.MorphoNoPkFvp;
        public int maxSizeTemplate = 255;
        public EnrollmentType enrollmentType = EnrollmentType.ThreeAcquisitions;
        public LatentDetection latentDetection = LatentDetection.LatentDetectDisable;

        public int detectModeChoice = (int) DetectionMode.MorphoForceFingerOnTopDetectMode.Value
                                |  (int) DetectionMode.MorphoEnrollDetectMode.Value;

        /// <summary>
        /// Unlike the identify mask, this one adds enrollment and quality callbacks.
        /// </summary>
        public int callBackMask =     ((int)CallbackMask.MorphoCallbackImageCmd.Value)
                               |    ((int) CallbackMask.MorphoCallbackEnrollmentCmd.Value)
                               |    ((int) CallbackMask.MorphoCallbackCommandCmd.Value)
                               |    ((int) CallbackMask.MorphoCallbackCodequality.Value)
                               |    ((int) CallbackMask.MorphoCallbackDetectquality.Value);

    }
}
