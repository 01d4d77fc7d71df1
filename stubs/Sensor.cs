// Stand-in for the fingerprint sensor's SDK and its USB device, which cannot be had here. One sensor lasts for
// the process: plugged in while SENSOR_FINGER is set, with the binary PGM file that it names as the finger on it
// (no finger while that file is missing), an open connection or not, and its database.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Java.Util;
using Context = Android.Content.Context;
using Integer = Java.Lang.Integer;
using Long = Java.Lang.Long;

namespace Com.Morpho.Android.Usb
{
    public class USBManager
    {
        public static USBManager Instance { get; } = new USBManager();

        /// <summary>
        /// Android asks the user for USB permission here; the stand-in grants it to a plugged-in sensor.
        /// </summary>
        public void Initialize(Context context, string action)
        {
        }

        public bool IsDevicesHasPermission => Morphosmart.Sdk.Sensor.PluggedIn;
    }
}

namespace Com.Morpho.Morphosmart.Sdk
{
    /// <summary>
    /// The one sensor: its connection, its database (Records is null until it is created) and its acquisitions.
    /// </summary>
    static class Sensor
    {
        internal const string UsbName = "usb-sensor-0";
        /// <summary>The side of the grid of block averages that a template holds.</summary>
        const int Grid = 12;
        /// <summary>The largest mean difference of two templates of the same finger.</summary>
        const double MatchThreshold = 20;
        /// <summary>Milliseconds between two messages to an observer, or two looks for a finger.</summary>
        const int Pace = 30;

        internal static readonly object Lock = new object();
        internal static int MaxRecords;
        internal static int Fingers;
        internal static List<MorphoUser> Records;
        static bool open;

        internal static string FingerFile => Environment.GetEnvironmentVariable("SENSOR_FINGER");

        internal static bool PluggedIn => FingerFile != null;

        internal static bool Open
        {
            get => open && PluggedIn;
            set => open = value;
        }

        /// <summary>
        /// MorphoOK when the connection is open and the database exists.
        /// </summary>
        internal static int Check() =>
            !Open ? ErrorCodes.MorphoErrorCom : Records == null ? ErrorCodes.ErrorDatabaseNotFound : ErrorCodes.MorphoOK;

        internal static int Call(Action action)
        {
            lock (Lock)
            {
                int result = Check();
                if (result == ErrorCodes.MorphoOK)
                {
                    action();
                }
                return result;
            }
        }

        /// <summary>
        /// One acquisition: waits up to timeout seconds for a finger, telling the observer what the mask asks for.
        /// </summary>
        internal static int Acquire(int timeout, int callbackMask, IObserver observer, out MorphoImage image)
        {
            Send(observer, MessageType.InformationMsg, InfoCode.MorphoInfoPreview);
            Stopwatch waited = Stopwatch.StartNew();
            while ((image = ReadFinger()) == null)
            {
                if (!Open)
                {
                    return ErrorCodes.MorphoErrorCom;
                }
                if (waited.Elapsed.TotalSeconds >= timeout)
                {
                    return ErrorCodes.ErrorTimeOut;
                }
                Thread.Sleep(Pace);
            }
            if ((callbackMask & CallbackMask.MorphoCallbackImageCmd.Value) != 0)
            {
                Send(observer, MessageType.ImageMsg, image.ToLive());
            }
            if ((callbackMask & (CallbackMask.MorphoCallbackCodequality.Value | CallbackMask.MorphoCallbackDetectquality.Value)) != 0)
            {
                Send(observer, MessageType.QualityMsg, Quality(image.GetImage()));
            }
            Send(observer, MessageType.InformationMsg, InfoCode.MorphoInfoAcquisitionSuccess);
            return ErrorCodes.MorphoOK;
        }

        static void Send(IObserver observer, int type, object message)
        {
            observer.Update(null, new CallbackMessage { MessageType = type, Message = message });
            Thread.Sleep(Pace);
        }

        /// <summary>
        /// The finger on the sensor: a binary PGM ("P5", width, height and maximum grey, then one byte a pixel),
        /// or null while there is none, or while its file is not whole.
        /// </summary>
        static MorphoImage ReadFinger()
        {
            try
            {
                byte[] file = File.ReadAllBytes(FingerFile);
                int at = 0;
                string Token()
                {
                    while (char.IsWhiteSpace((char)file[at]))
                    {
                        at++;
                    }
                    int start = at;
                    while (!char.IsWhiteSpace((char)file[at]))
                    {
                        at++;
                    }
                    return Encoding.ASCII.GetString(file, start, at - start);
                }
                if (Token() != "P5")
                {
                    return null;
                }
                int width = int.Parse(Token());
                int height = int.Parse(Token());
                Token();
                at++;
                return file.Length - at < width * height ? null : new MorphoImage(height, width, file[at..(at + width * height)]);
            }
            catch (SystemException)
            {
                return null;
            }
        }

        /// <summary>
        /// The coder: the image reduced to a grid of block averages.
        /// </summary>
        internal static byte[] Code(MorphoImage image)
        {
            int rows = image.MorphoImageHeader.NbRow;
            int columns = image.MorphoImageHeader.NbColumn;
            byte[] pixels = image.GetImage();
            int[] sum = new int[Grid * Grid];
            int[] count = new int[Grid * Grid];
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    int cell = y * Grid / rows * Grid + x * Grid / columns;
                    sum[cell] += pixels[y * columns + x];
                    count[cell]++;
                }
            }
            return sum.Select((s, i) => (byte)(s / Math.Max(1, count[i]))).ToArray();
        }

        /// <summary>
        /// 0 to 100, growing with the contrast (the deviation of the grey levels) of the image.
        /// </summary>
        internal static int Quality(byte[] pixels)
        {
            double mean = pixels.Average(p => p);
            double deviation = Math.Sqrt(pixels.Average(p => (p - mean) * (p - mean)));
            return (int)Math.Min(100, deviation * 100 / 64);
        }

        /// <summary>
        /// The stored user with the template closest to the given one, if close enough to be the same finger.
        /// </summary>
        internal static MorphoUser Match(byte[] template)
        {
            MorphoUser found = null;
            double closest = MatchThreshold;
            foreach (MorphoUser user in Records)
            {
                foreach (Template stored in user.Templates)
                {
                    double difference = template.Zip(stored.GetData(), (a, b) => Math.Abs(a - b)).Average();
                    if (difference < closest)
                    {
                        found = user;
                        closest = difference;
                    }
                }
            }
            return found;
        }
    }

    public class MorphoDevice
    {
        public int InitUsbDevicesNameEnum(Integer nbUsbDevice)
        {
            nbUsbDevice.Value = Sensor.PluggedIn ? 1 : 0;
            return ErrorCodes.MorphoOK;
        }

        public string GetUsbDeviceName(int index) => Sensor.PluggedIn && index == 0 ? Sensor.UsbName : null;

        public int OpenUsbDevice(string sensorName, int timeout)
        {
            if (!Sensor.PluggedIn || sensorName != Sensor.UsbName)
            {
                return ErrorCodes.MorphoErrorCom;
            }
            Sensor.Open = true;
            return ErrorCodes.MorphoOK;
        }

        public int CloseDevice()
        {
            Sensor.Open = false;
            return ErrorCodes.MorphoOK;
        }

        /// <summary>
        /// There is one database, 0, on the one sensor: says whether it exists.
        /// </summary>
        public int GetDatabase(int index, MorphoDatabase morphoDatabase) => Sensor.Check();

        /// <summary>
        /// Restarts the sensor, which drops the open connection, and tells the observer when done.
        /// </summary>
        public int RebootSoft(int timeout, IObserver observer)
        {
            if (!Sensor.Open)
            {
                return ErrorCodes.MorphoErrorCom;
            }
            Sensor.Open = false;
            if (observer != null)
            {
                ThreadPool.QueueUserWorkItem(o => observer.Update(null, new Integer(ErrorCodes.MorphoOK)));
            }
            return ErrorCodes.MorphoOK;
        }

        /// <summary>
        /// Enrolment: each finger is acquired as often as the enrollment type says, and its last acquisition
        /// gives its template and, when asked, its full image.
        /// </summary>
        public int Capture(int timeout, int acquisitionThreshold, int advancedSecurityLevelsRequired, int fingerNumber,
            TemplateType templateType, TemplateFVPType templateFVPType, int maxSizeTemplate, EnrollmentType enrollmentType,
            LatentDetection latentDetection, Coder coderChoice, int detectModeChoice, TemplateList templateList,
            int callbackMask, IObserver observer)
        {
            if (!Sensor.Open)
            {
                return ErrorCodes.MorphoErrorCom;
            }
            for (int finger = 0; finger < fingerNumber; finger++)
            {
                MorphoImage image = null;
                for (int acquisition = 0; acquisition < (int)enrollmentType; acquisition++)
                {
                    int result = Sensor.Acquire(timeout, callbackMask, observer, out image);
                    if (result != ErrorCodes.MorphoOK)
                    {
                        return result;
                    }
                }
                Template template = new Template { TemplateQuality = Sensor.Quality(image.GetImage()) };
                template.SetData(Sensor.Code(image));
                template.SetTemplateType(templateType.Code);
                templateList.Add(template, templateList.ActivateFullImageRetrieving ? image : null);
            }
            return ErrorCodes.MorphoOK;
        }
    }

    public class MorphoDatabase
    {
        int fieldCount;

        /// <summary>
        /// Adds a field for DbCreate; its index (the ID is field 0) goes into fieldIndex.
        /// </summary>
        public int PutField(MorphoField field, Integer fieldIndex)
        {
            if (!Sensor.Open)
            {
                return ErrorCodes.MorphoErrorCom;
            }
            fieldIndex.Value = ++fieldCount;
            return ErrorCodes.MorphoOK;
        }

        public int DbCreate(int maxRecord, int maxFinger, TemplateType templateType)
        {
            lock (Sensor.Lock)
            {
                if (!Sensor.Open)
                {
                    return ErrorCodes.MorphoErrorCom;
                }
                Sensor.MaxRecords = maxRecord;
                Sensor.Fingers = maxFinger;
                Sensor.Records = new List<MorphoUser>();
                return ErrorCodes.MorphoOK;
            }
        }

        public int GetNbTotalRecord(Long nbTotalRecord) => Sensor.Call(() => nbTotalRecord.Value = Sensor.MaxRecords);

        public int GetNbUsedRecord(Long nbUsedRecord) => Sensor.Call(() => nbUsedRecord.Value = Sensor.Records.Count);

        public int GetNbFreeRecord(Long nbFreeRecord) =>
            Sensor.Call(() => nbFreeRecord.Value = Sensor.MaxRecords - Sensor.Records.Count);

        public int GetMaxUser(Integer maxUser, Integer maxFinger) => Sensor.Call(() =>
        {
            maxUser.Value = Sensor.MaxRecords;
            maxFinger.Value = Sensor.Fingers;
        });

        /// <summary>
        /// Gives a new user with that ID, to be stored in this database.
        /// </summary>
        public int GetUser(string userID, MorphoUser morphoUser) => Sensor.Call(() => morphoUser.PutField(0, userID));

        /// <summary>
        /// Acquires one finger and looks for it among the stored templates: MorphoOK with the user filled in,
        /// or MorphoErrorNoHit.
        /// </summary>
        public int Identify(int timeout, int far, Coder coder, int detectModeChoice, MatchingStrategy matchingStrategy,
            int callbackMask, IObserver observer, ResultMatching resultMatching, MorphoUser morphoUser)
        {
            int result = Sensor.Check();
            MorphoImage image = null;
            if (result == ErrorCodes.MorphoOK)
            {
                result = Sensor.Acquire(timeout, callbackMask, observer, out image);
            }
            if (result != ErrorCodes.MorphoOK)
            {
                return result;
            }
            lock (Sensor.Lock)
            {
                MorphoUser found = Sensor.Match(Sensor.Code(image));
                if (found == null)
                {
                    return ErrorCodes.MorphoErrorNoHit;
                }
                foreach (KeyValuePair<int, string> field in found.Fields)
                {
                    morphoUser.PutField(field.Key, field.Value);
                }
                return ErrorCodes.MorphoOK;
            }
        }
    }

    public class MorphoUser
    {
        internal readonly Dictionary<int, string> Fields = new Dictionary<int, string>();
        internal readonly List<Template> Templates = new List<Template>();

        /// <summary>
        /// Field 0 is the ID.
        /// </summary>
        public string GetField(int index) => Fields.GetValueOrDefault(index);

        public int PutField(int index, string value)
        {
            Fields[index] = value;
            return ErrorCodes.MorphoOK;
        }

        public int PutTemplate(Template template, Integer templateIndex)
        {
            Templates.Add(template);
            return ErrorCodes.MorphoOK;
        }

        /// <summary>
        /// The stand-in makes no check on templates, so there is nothing to turn off.
        /// </summary>
        public void SetNoCheckOnTemplateForDBStore(bool noCheck)
        {
        }

        public int DbStore()
        {
            lock (Sensor.Lock)
            {
                int result = Sensor.Check();
                if (result == ErrorCodes.MorphoOK && Sensor.Records.Any(user => user.GetField(0) == GetField(0)))
                {
                    result = ErrorCodes.ErrorUserAlreadyEnroll;
                }
                if (result == ErrorCodes.MorphoOK)
                {
                    Sensor.Records.Add(this);
                }
                return result;
            }
        }
    }

    public class Template
    {
        byte[] data;

        public TemplateType TemplateType { get; private set; }

        public int TemplateQuality { get; internal set; }

        public void SetData(byte[] data) => this.data = data;

        public byte[] GetData() => data;

        /// <summary>
        /// The type whose code is given, or null for a code of no known type.
        /// </summary>
        public void SetTemplateType(int code) => TemplateType = code == TemplateType.MorphoPkComp.Code ? TemplateType.MorphoPkComp : null;
    }

    public class TemplateList
    {
        readonly List<Template> templates = new List<Template>();
        readonly List<MorphoImage> images = new List<MorphoImage>();

        public bool ActivateFullImageRetrieving { get; set; }

        public int NbTemplate => templates.Count;

        public Template GetTemplate(int index) => templates[index];

        public MorphoImage GetImage(int index) => images[index];

        internal void Add(Template template, MorphoImage image)
        {
            templates.Add(template);
            images.Add(image);
        }
    }

    public class MorphoImageHeader
    {
        public int NbRow { get; internal set; }
        public int NbColumn { get; internal set; }
    }

    /// <summary>
    /// An 8-bit grey image, one byte a pixel, row by row.
    /// </summary>
    public class MorphoImage
    {
        const int LiveHeaderLength = 12;
        readonly byte[] pixels;

        internal MorphoImage(int rows, int columns, byte[] pixels)
        {
            MorphoImageHeader = new MorphoImageHeader { NbRow = rows, NbColumn = columns };
            this.pixels = pixels;
        }

        public MorphoImageHeader MorphoImageHeader { get; }

        public byte[] GetImage() => pixels;

        /// <summary>
        /// The live image of an ImageMsg: a 12-byte header (rows, columns and bits a pixel, each a little-endian
        /// 32-bit integer), then the pixels.
        /// </summary>
        internal byte[] ToLive()
        {
            byte[] live = new byte[LiveHeaderLength + pixels.Length];
            BinaryPrimitives.WriteInt32LittleEndian(live.AsSpan(0), MorphoImageHeader.NbRow);
            BinaryPrimitives.WriteInt32LittleEndian(live.AsSpan(4), MorphoImageHeader.NbColumn);
            BinaryPrimitives.WriteInt32LittleEndian(live.AsSpan(8), 8);
            pixels.CopyTo(live, LiveHeaderLength);
            return live;
        }

        public static MorphoImage GetMorphoImageFromLive(byte[] live) => new MorphoImage(
            BinaryPrimitives.ReadInt32LittleEndian(live), BinaryPrimitives.ReadInt32LittleEndian(live.AsSpan(4)), live[LiveHeaderLength..]);
    }

    public class MorphoField
    {
        public string Name { get; set; }
        public int MaxSize { get; set; }
        public FieldAttribute FieldAttribute { get; set; }
    }

    public class ResultMatching
    {
    }

    /// <summary>
    /// What a capture or identify tells its observer: MessageType says what Message holds (an int or the bytes
    /// of a live image).
    /// </summary>
    public class CallbackMessage : Java.Lang.Object
    {
        public int MessageType { get; internal set; }
        public object Message { get; internal set; }
    }
}
