/*
 * Exposes a COM-visible connector that loads an XML device configuration, sets up file tracing and
 * runs request/response exchanges with the configured devices. A host calls InitResources first:
 * it opens a log file beside the assembly, follows up to ten configuration redirects, applies the
 * log level and location, and rejects repeated port names. Exchange then hands the request,
 * response, device list and output settings to an ExchangeProccess. It either polls that process
 * against a timer or starts a thread that waits for it and raises OnExchange. The errorCode field
 * is shared by all these paths and is what ErrorCode and ErrorDescription report, while
 * FreeResources (also reached through Dispose) detaches the tracer and every event subscriber.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Timers;
using System.Net;
using Timer = System.Timers.Timer;

namespace DualConnector
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("5EABB9F7-5AEE-304B-86C1-D620EDE4533F")]
    [ProgId("DualConnector.DCLink")]
    [ComSourceInterfaces(typeof(DualConnectorEvents))]    
    public class DCLink : DualConnectorInterface, IDisposable
    {
        /// <summary>
        /// Null until InitResources creates it. While set it is registered in the global
        /// Trace.Listeners collection, so FreeResources must remove it there as well as dispose it.
        /// </summary>
        private FileTracer fileTracer;
        // Устанавливаем код ошибки по умолчанию
        private ErrCode errorCode = ErrCode.SYSTEM_ERROR;
        // Дополнительная информация описания ошибки
        private string addDescriptionError;
        // Настройки ключа
        private readonly ConfigParameters settings;
        // Расположение файла конфигурации
        private string configPath;
        // Делегат для событий
        private OnExchangeHandler exchangeHandler;
        // The event.
        public event OnExchangeHandler OnExchange
        {
            add
            {
                // Lock-free subscription: the combined delegate is swapped in only if the field
                // still holds the value it was built from; otherwise another thread changed it
                // meanwhile and the combine is retried on the newer value.
                OnExchangeHandler current = exchangeHandler;
                OnExchangeHandler previous;
                do
                {
                    previous = current;
                    OnExchangeHandler combined =
                    (OnExchangeHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref exchangeHandler, combined, previous);
                }while(((object)current != (object)previous));
            }
            remove
            {
                // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler
                // that is not subscribed leaves the list unchanged.
                OnExchangeHandler current = exchangeHandler;
                OnExchangeHandler previous;
                do
                {
                    previous = current;
                    OnExchangeHandler combined =
                    (OnExchangeHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref exchangeHandler, combined, previous);
                }while(((object)current != (object)previous));
            }
        }

        // Возможные ошибки
        public enum ErrCode
	    {
            OK = 0,                                 // Нет ошибок
            TIMEOUT = 1,                            // Таймаут
	        /// <summary>
	        /// Values after TIMEOUT count up by one, so LOG_ERROR is 2, CONFIG_REDIRECT 5,
	        /// CONFIG_NOT_FOUND 6, ERROR_CONNECT 13 and CONFIG_ERROR_GUI 14; ErrorCode hands these
	        /// numbers to callers, so reordering members changes what they receive.
	        /// </summary>
	        LOG_ERROR,                              // Ошибка при работе с логом
            SYSTEM_ERROR,                           // Системная ошибка библиотеки
            REQUEST_ERROR,                          // Запрос не может быть передан
            CONFIG_REDIRECT,                        // Перенаправление файла конфигурации
            CONFIG_NOT_FOUND,                       // Не найден файл конфигурации
            CONFIG_ERROR_FORMAT,                    // Ошибка формата файла конфигурации
            CONFIG_ERROR_LOG,                       // Ошибка в параметрах логирования 
            CONFIG_ERROR_DEVICES,                   // Ошибка в параметрах девайсов
            CONFIG_ERROR_DUBLCOMPORTS,              // В конфигурации совпадают номера портов устройств
            CONFIG_ERROR_OUTPUT,
            PRINT_ERROR,                            // Ошибка вывода
            ERROR_CONNECT,                          // Ошибка соединения
            CONFIG_ERROR_GUI                        // Ошибка параметров IP для оболочки
        }

        /// <summary>
        /// Lookup table for ErrorDescription. REQUEST_ERROR and CONFIG_REDIRECT have no entry, so
        /// for them the description consists only of addDescriptionError.
        /// </summary>
        private readonly KeyValuePair<ErrCode, string>[] errorDescriptionEn = new KeyValuePair<ErrCode, string>[]
        {
            new KeyValuePair<ErrCode, string>(ErrCode.OK, "OK"), 
            new KeyValuePair<ErrCode, string>(ErrCode.TIMEOUT, "Operation timeout"),
            new KeyValuePair<ErrCode, string>(ErrCode.LOG_ERROR, "Log error"),
            new KeyValuePair<ErrCode, string>(ErrCode.SYSTEM_ERROR, "System Error"),
            new KeyValuePair<ErrCode, string>(ErrCode.CONFIG_NOT_FOUND, "Not found config file"),
            new KeyValuePair<ErrCode, string>(ErrCode.CONFIG_ERROR_FORMAT, "Configuration format error"),
            new KeyValuePair<ErrCode, string>(ErrCode.CONFIG_ERROR_LOG, "Logging parameters error"),
            new KeyValuePair<ErrCode, string>(ErrCode.CONFIG_ERROR_DEVICES, "Devices parameters error"),
            new KeyValuePair<ErrCode, string>(ErrCode.CONFIG_ERROR_DUBLCOMPORTS, "COM ports conflict"),
            new KeyValuePair<ErrCode, string>(ErrCode.CONFIG_ERROR_OUTPUT, "Output parameters error"),
            new KeyValuePair<ErrCode, string>(ErrCode.PRINT_ERROR, "Printing error"),
            new KeyValuePair<ErrCode, string>(ErrCode.ERROR_CONNECT, "Connection error"),
            new KeyValuePair<ErrCode, string>(ErrCode.CONFIG_ERROR_GUI, "GUI Param error"),
        };

        // Фиктивное магическое число для проверки значений времени из настроек.
        private const int MAGICNUMBER_SECONDS_MS = 300;
        // Обрабатываем только конфиги в диалекте 3.0
        private const string NODE_ROOT = "ROOT";
        // Параметры логирования
        private const string NODE_LOG = "LOG";
        /// <summary>
        /// Element names of the expected layout: ROOT may hold PATH (a redirect) or LOG with TYPE
        /// and PATH.
        /// </summary>
        private const string NODE_TYPE = "TYPE";
        private const string NODE_PATH = "PATH";
        // Параметры устройств
        private const string NODE_DEVICES = "DEVICES";
        /// <summary>
        /// DEVICES holds DEVICE elements, each with an optional TYPE and a CONNECTION holding TYPE
        /// plus either PORT and BAUDRATE or IPADDR.
        /// </summary>
        private const string NODE_DEVICE = "DEVICE";
        private const string NODE_CONNECTION = "CONNECTION";
        private const string NODE_COMPORT = "PORT";
        private const string NODE_IPADDRESS = "IPADDR";
        private const string NODE_BAUDRATE = "BAUDRATE"; // Скорость порта
        // Параметры вывода данных
        private const string NODE_OUTPUT = "OUTPUT";
        /// <summary>
        /// OUTPUT may hold SSL, CERTNAME and CHECKNAME.
        /// </summary>
        private const string NODE_USE_SSL = "SSL";
        private const string NODE_CERT_NAME = "CERTNAME";
        private const string NODE_CHECKNAME = "CHECKNAME";
        // Параметры SAL-уровня
        private const string NODE_SA = "SA";
        /// <summary>
        /// The SA element of a DEVICE may carry WAITACK and WAITPACKET timings.
        /// </summary>
        private const string NODE_SA_WAITACK = "WAITACK";
        private const string NODE_SA_WAITPACK = "WAITPACKET";
        
        /// <summary>
        /// Optional GUI element of a DEVICE, carrying its own IPADDR.
        /// </summary>
        private const string NODE_GUI = "GUI";

        /// <summary>
        /// settings is created once here and reused by every later InitResources or
        /// SetChannelTerminalParam call, which clear its device list rather than replace it.
        /// </summary>
        public DCLink()
        {
            // Проще сразу инициализировать тут
            settings = new ConfigParameters();
            fileTracer = null;
        }
        public void Dispose()
        {
            FreeResources();
        }

        /// <summary>
        /// Safe to call repeatedly: each part checks for null first. Flushing before removal keeps
        /// buffered trace lines from being lost.
        /// </summary>
        public void FreeResources()
        {
            if (fileTracer != null)
            {
                fileTracer.Flush();
                Trace.Listeners.Remove(fileTracer);
                fileTracer.Dispose();
                fileTracer = null;
            }
            if (exchangeHandler != null)
            {
                // Each handler is removed through the OnExchange accessor, so removal takes the
                // same compare-and-swap path as subscription and leaves the field null at the end.
                Delegate[] invocationList = exchangeHandler.GetInvocationList();
                for (int j = 0; j < invocationList.Length; j++)
                {
                    Delegate @delegate = invocationList[j];
                    OnExchange -= @delegate as OnExchangeHandler;
                }
            }
        }

        /// <summary>
        /// Must run before Exchange. Returns the resulting ErrCode as an int, with 0 meaning the
        /// configuration was accepted.
        /// </summary>
        public int InitResources()
        {
            string logName = Assembly.GetExecutingAssembly().GetName().Name;
            // Allows InitResources to be called again: any earlier tracer is unregistered and
            // disposed before a fresh one starts beside the assembly.
            if (fileTracer != null)
            {
                Trace.Listeners.Remove(fileTracer);
                fileTracer.Dispose();
                fileTracer = null;
            }
            string filePrefix = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +'\\'+ logName;
            fileTracer = new FileTracer(filePrefix, ".log", true);
            Trace.Listeners.Add(fileTracer);
            errorCode = ErrCode.OK;
            // Starting point of the configuration search; LoadConfig replaces configPath whenever
            // the file it reads contains a ROOT/PATH redirect.
            configPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); // путь к активной сборке                    
            settings.devices.Clear();
            // Each pass loads from the current configPath. A redirect returns before any device is
            // parsed, so only the final file adds devices. After ten redirects in a row errorCode
            // stays CONFIG_REDIRECT and the setup below is skipped.
            for (int i = 0; i < 10; i++)
            {
                errorCode = LoadConfig(configPath, settings);
                if (errorCode != ErrCode.CONFIG_REDIRECT) break;
            }

            if (errorCode == ErrCode.OK)
            {
                // Дополняем список директорий для логов
                List<string> logDirectories = new List<string>(2) { Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) };
                // Проверяем параметры логирования
                if (settings.logPath != null)
                {
                    // Перенаправляем файл логирования
                    Trace.Listeners.Remove(fileTracer);
                    // Trailing separators are trimmed so exactly one backslash separates the
                    // directory from the log name.
                    string trimLogPath = settings.logPath.TrimEnd('\\', '/');
                    fileTracer = new FileTracer(trimLogPath + "\\" + logName, ".log", true);
                    Trace.Listeners.Add(fileTracer);
                    logDirectories.Add(trimLogPath);
                }
                // Old logs are pruned both beside the assembly and in the redirected log
                // directory, if there is one.
                ClearOutdatedLogFiles(logDirectories, logName);
                // Log types other than the three below leave the level at 0. The value is applied
                // to every registered trace listener, not only this library's tracer.
                int traceEventType = 0;
                switch (settings.logType)
                {
                    case ConfigParameters.LOG_TYPE.DEBUG:
                        traceEventType = 15;
                        break;
                    case ConfigParameters.LOG_TYPE.ADVANCED:
                        traceEventType = 7;
                        break;
                    case ConfigParameters.LOG_TYPE.SYSTEM:
                        traceEventType = 3;
                        break;
                }
                foreach (TraceListener listener in Trace.Listeners)
                {
                    listener.Filter=new LevelTraceFilter(traceEventType);
                }
                // Keys are the hash codes of the port strings, so two devices naming the same port
                // string make setup fail with CONFIG_ERROR_DUBLCOMPORTS.
                Hashtable comportTable = new Hashtable();
                foreach (DeviceParameters param in settings.devices)
                {
                    if (!comportTable.ContainsKey(param.ComPort.GetHashCode()))
                        comportTable.Add(param.ComPort.GetHashCode(), param.ComPort);
                    else
                    {
                        errorCode = ErrCode.CONFIG_ERROR_DUBLCOMPORTS;
                        comportTable.Clear();
                        return ErrorCode;
                    }
                }
            }
            return ErrorCode;
        }

        /// <summary>
        /// Scans each directory for files named logFileName followed by anything and ending in
        /// .log, and deletes those dated 30 or more days before now.
        /// </summary>
        private static void ClearOutdatedLogFiles(IEnumerable<string> directories, string logFileName)
        {
            foreach (string directory in directories)
            {
                // Any exception other than an IOException raised on a single file ends up here; it
                // is swallowed and the scan moves on to the next directory.
                try
                {
                    var logfiles = Directory.GetFiles(directory, logFileName + "*.log", SearchOption.TopDirectoryOnly);

                    foreach (string logfile in logfiles)
                    {
                        // XXXXX_20130429_130131.log
                        try
                        {
                            var logfiledateStr = Path.GetFileNameWithoutExtension(logfile);
                            if (logfiledateStr == null)
                            {
                                continue;
                            }
                            // The date is read from fixed positions: characters 14 to 21 of the
                            // name without extension, taken as four digits of year, two of month
                            // and two of day. Any time part that follows is ignored.
                            var filedate = logfiledateStr.Substring(13);
                            // The age is measured from midnight of the file's date. A file 29.9
                            // days old is kept, while one 30 days old is deleted.
                            if (DateTime.Now.Subtract(new DateTime(Int32.Parse(filedate.Substring(0, 4)), Int32.Parse(filedate.Substring(4, 2)), Int32.Parse(filedate.Substring(6, 2)))).TotalDays < 30)
                            {
                                continue;
                            }
                            File.Delete(logfile);
                        }
                        catch (IOException)
                        {
                            Trace.TraceInformation("Can't delete outdated file {0}", logfile);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        // Установка параметров соединения
        public int SetChannelTerminalParam(long nCOM, long BaudRate, long ByteSize, long Parity, long StopBits, long FlowCtrl)
        {
            // Replaces the whole device list with one COM terminal; for example nCOM 3 becomes
            // port "COM3". Only the port number and BaudRate are stored. The method always returns
            // 0 and does not change errorCode.
            settings.devices.Clear(); // Старая конфигурация нам не нужна
            DeviceParameters param = new DeviceParameters();
            param.TypeDevice = DeviceParameters.Type.TERMINAL;
            param.ComPort = string.Format("COM{0}", nCOM);
            param.Connect = DeviceParameters.Connection.COM;
            param.bauderate = (int) BaudRate;
            settings.devices.Add(param);
            return 0;
        }

        #region Data exchange with boxes (synchronous mode)
        /// <summary>
        /// Начать процесс обмена данными с SOHO в синхронном режиме.
        /// Процесс контролируется по времени, выполнения и в случае выхода за его пределы, 
        /// происходит принудительное завершение.
        /// Функция блокирующая до окончания работы.
        /// </summary>
        /// <param name="request">Запрос данных</param>
        /// <param name="response">Ответ (рассчитанные данные или ошибка во время выполнения)</param>
        /// <param name="maxTimeoutms">Максимально допустимое время работы метода</param>
        /// <returns>код ошибки (DCLink.ErrCode)</returns>
        public int Exchange(ref ISAPacket request, ref ISAPacket response, int maxTimeoutms)
        {
            Trace.TraceWarning("Call Exchange method... Ver.{0}", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            // Время выполнения процесса засекаем самостоятельно
            ExchangeProccess procExchange = new ExchangeProccess(settings.output);
            procExchange.Request = request;
            procExchange.Response = response;
            procExchange.devices = settings.devices;
            procExchange.DoProcess();
            // In background mode this is the value returned to the caller: the process error as
            // read right after DoProcess. The final result arrives later through OnExchange.
            errorCode = procExchange.Error;
            Timer aTimer=null;
            // A positive maxTimeoutms selects blocking mode. Zero or a negative value selects
            // background mode, and the method returns at once.
            if (maxTimeoutms > 0)
            {
                aTimer = new Timer();
                // The timer fires on a thread-pool thread, and its handler disables the timer;
                // that is the only thing that ends the wait loop apart from the process finishing.
                aTimer.Elapsed += OnTimedExchangeEvent;
                aTimer.Interval = maxTimeoutms;
                aTimer.Start();
                // Status is checked between two 20 ms sleeps, so completion or expiry is noticed
                // within about 40 ms.
                while (aTimer.Enabled)
                {
                    Thread.Sleep(20);
                    if (procExchange.Status == ExchangeProccess.STATUS.END) break;
                    Thread.Sleep(20);
                }
                // Timeout only when the timer stopped and the process had not finished. Finishing
                // on the last tick still reports procExchange.Error.
                if (!aTimer.Enabled && procExchange.Status != ExchangeProccess.STATUS.END)
                {
                    errorCode = ErrCode.TIMEOUT;
                }
                else errorCode = procExchange.Error;
                // procExchange is disposed only in blocking mode. In async mode it stays alive for the
                // waiting thread.
                procExchange.Dispose();
                Trace.TraceInformation("Synch Exchange method return code {0} {1}", ErrorCode, ErrorDescription);
            }
            else RunWaitExchange(procExchange); // запускаем процесс с ожиданием выполнения обмена (P.validDataReceived)
            return ErrorCode;
        }

        /// <summary>
        ///  Запуск ожидания завершения обработки запроса
        /// </summary>
        /// <param name="procExchange">объект обработки запроса</param>
        private void RunWaitExchange(ExchangeProccess procExchange)
        {
            // The thread is created as a foreground thread, so while it waits for the exchange it
            // keeps the hosting process from exiting.
            Thread bThread = new Thread(WaitEndExchange);
            bThread.Start(procExchange);
        }

        /// <summary>
        /// Мониторинг завершения обменной
        /// callback-событие для сообщения о её окончании
        /// </summary>
        private void WaitEndExchange(object data)
        {
            // Polls every 50 ms with no time limit. The result is stored in the shared errorCode
            // and then passed to the subscribers on this worker thread, not on the caller's
            // thread.
            ExchangeProccess procExchange = data as ExchangeProccess;
            if (procExchange != null)
            {
                while (true)
                {
                    if (procExchange.Status == ExchangeProccess.STATUS.END)
                    {
                        errorCode = procExchange.Error;
                        Trace.TraceInformation("Asynch Exchange method return code {0} {1}", ErrorCode, ErrorDescription);
                        OnExchange_Route(ErrorCode);
                        break;
                    }
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Static because it touches only the timer passed as sender. Disabling it also stops
        /// further Elapsed events.
        /// </summary>
        private static void OnTimedExchangeEvent(object source, ElapsedEventArgs e)
        {
            Timer aTimer = source as Timer;
            if (aTimer != null) aTimer.Enabled = false;
        }
        /// <summary>
        /// Код ошибки
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return (int)errorCode;
            }
        }
        /// <summary>
        /// Подробное описание ошибки
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                // The whole table is scanned and the last matching entry wins. ". " is added only
                // when a text was found, and addDescriptionError is appended after it. For
                // example, CONFIG_ERROR_FORMAT after a load failure gives "Configuration format
                // error. Error load config: ..." followed by the parser message.
                string resultDescription = "";
                foreach (KeyValuePair<ErrCode, string> pair in errorDescriptionEn)
                {
                    if (errorCode == pair.Key)
                        resultDescription = pair.Value;
                }
                if (!string.IsNullOrEmpty(resultDescription)) resultDescription += ". ";
                resultDescription += addDescriptionError;
                return resultDescription;
            }
        }

        /// <summary>
        /// Called by the COM registration tools when the assembly is registered; it does no extra
        /// registration work.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
            // Nothin to do now            
        }
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {
            // Nothin to do now            
        }
        #endregion
        #region configurate file load

        /// <summary>
        /// Загрузка и парсинг файла 
        /// конфигурации
        /// </summary>
        /// <param name="path">путь к файлу конфигурации</param>
        /// <param name="config">конфиг, в который будут отправлены параметры</param>
        /// <returns>код ошибки конфигурирования</returns>
        private ErrCode LoadConfig(string path, ConfigParameters config)
        {
            // path may name either the configuration file itself or a directory. For a directory
            // the file name is the assembly name, and ".xml" is appended whenever the resulting
            // name has no extension.
            ErrCode resultError = ErrCode.OK;
            path = path.TrimEnd('\\', '/');
            // Environment variables are expanded, so a redirect target may use forms such as %VAR%
            // inside its path.
            path = Environment.ExpandEnvironmentVariables(path);
            string fileName = "";
            try
            {
                if (File.Exists(path))
                {
                    fileName = Path.GetFileName(path);
                    path = Path.GetDirectoryName(path).TrimEnd('\\', '/');
                }
                else if (Directory.Exists(path))
                {
                    fileName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                }
                // If the path is neither an existing file nor an existing directory, fileName
                // stays empty and the result is CONFIG_NOT_FOUND.
                if (String.IsNullOrEmpty(fileName)) resultError = ErrCode.CONFIG_NOT_FOUND;
                else
                {
                    fileName = path + "\\" + fileName;
                    if (String.IsNullOrEmpty(Path.GetExtension(fileName))) fileName += ".xml";
                    if (!File.Exists(fileName)) resultError = ErrCode.CONFIG_NOT_FOUND;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
                return ErrCode.CONFIG_NOT_FOUND;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the loader does not fetch external resources such as DTDs or
            // external entities referenced by the document.
            xmlDoc.XmlResolver = null;
            if (resultError == ErrCode.OK)
            {
                try
                {
                    xmlDoc.Load(fileName);
                }
                catch (Exception e)
                {
                    addDescriptionError = String.Format("Error load config: {0}", e.Message);
                    Trace.TraceError(addDescriptionError);
                    return ErrCode.CONFIG_ERROR_FORMAT;
                }
                // The root element must be named ROOT exactly, since XPath names are
                // case-sensitive, and it must have children.
                XmlNode xmlNodeRoot = xmlDoc.SelectSingleNode(NODE_ROOT);
                if (xmlNodeRoot == null || !xmlNodeRoot.HasChildNodes) return ErrCode.CONFIG_ERROR_FORMAT;
                XmlNode xmlNode = xmlNodeRoot.SelectSingleNode(NODE_PATH);
                // A non-empty PATH makes the loader ignore the rest of this file. The new location
                // is stored in configPath for the next pass of InitResources.
                if ((xmlNode != null) && !string.IsNullOrEmpty(xmlNode.InnerText))
                {
                    configPath = xmlNode.InnerText;
                    return ErrCode.CONFIG_REDIRECT;
                }
                // Sections are checked in the order LOG, DEVICES, OUTPUT, and each one is
                // required; the first failure stops the chain. Devices added before an OUTPUT
                // failure stay in config.devices.
                resultError = SetLogConfiguration(xmlNodeRoot.SelectSingleNode(NODE_LOG), config);
                if (resultError == ErrCode.OK) resultError = SetDevices(xmlNodeRoot.SelectSingleNode(NODE_DEVICES), config);
                if (resultError == ErrCode.OK) resultError = SetOutput(xmlNodeRoot.SelectSingleNode(NODE_OUTPUT), config);
            }
            return resultError;
        }

        private static ErrCode SetLogConfiguration(XmlNode nodeLog, ConfigParameters config)
        {
            // A LOG element with children is required. Inside it TYPE and PATH are both optional.
            ErrCode resultError = ErrCode.CONFIG_ERROR_LOG;
            if ((nodeLog != null) && nodeLog.HasChildNodes)
            {
                XmlNode xmlNode = nodeLog.SelectSingleNode(NODE_TYPE);
                ConfigParameters.LOG_TYPE paramType;
                if (xmlNode != null)
                {
                    // A TYPE that does not name a LOG_TYPE member (case-insensitive) sets NONE; an
                    // absent TYPE leaves config.logType as it was.
                    paramType = ConfigParameters.LOG_TYPE.NONE;
                    try
                    {
                        paramType = (ConfigParameters.LOG_TYPE) (Enum.Parse(typeof (ConfigParameters.LOG_TYPE),
                                                                            xmlNode.InnerText,
                                                                            true));
                    }
                    catch
                    {
                    }
                    config.logType = paramType;
                }
                xmlNode = nodeLog.SelectSingleNode(NODE_PATH);
                if ((xmlNode != null) && !string.IsNullOrEmpty(xmlNode.InnerText)) config.logPath = xmlNode.InnerText;
                resultError = ErrCode.OK;
            }
            return resultError;
        }

        private static ErrCode SetDevices(XmlNode nodeDevices, ConfigParameters config)
        {
            // At least one valid DEVICE is required. A DEVICES element with children but no DEVICE
            // element, or a single DEVICE that fails to parse, rejects the whole section.
            ErrCode resultError = ErrCode.CONFIG_ERROR_DEVICES;
            if ((nodeDevices != null) && nodeDevices.HasChildNodes)
            {
                XmlNodeList devicesList = nodeDevices.SelectNodes(NODE_DEVICE);
                DeviceParameters param;
                if (devicesList!=null)
                {
                    foreach (XmlNode node in devicesList)
                    {
                        param = DeviceParamParse(node);
                        if (param != null)
                        {
                            config.devices.Add(param);
                            resultError = ErrCode.OK;
                        }
                        else return ErrCode.CONFIG_ERROR_DEVICES;
                    }
                }
            }
            return resultError;
        }

        private static DeviceParameters DeviceParamParse(XmlNode node)
        {
            // Returns null to reject the device, which makes SetDevices report
            // CONFIG_ERROR_DEVICES. The device TYPE is optional, and an unrecognised one keeps the
            // default from DeviceParameters.
            if (node==null || !node.HasChildNodes) return null;
            DeviceParameters param = new DeviceParameters();
            XmlNode xmlNode = node.SelectSingleNode(NODE_TYPE);
            if ((xmlNode != null) && !string.IsNullOrEmpty(xmlNode.InnerText))
            {
                try
                {
                    DeviceParameters.Type devType = (DeviceParameters.Type) (Enum.Parse(typeof (DeviceParameters.Type), xmlNode.InnerText, true));
                    param.TypeDevice = devType;
                }
                catch
                {
                }
            }                
            XmlNode xmlConnectionNode = node.SelectSingleNode(NODE_CONNECTION);
            if (xmlConnectionNode==null || !xmlConnectionNode.HasChildNodes) return null;
            // CONNECTION and its TYPE are required. A TYPE that fails to parse leaves the default
            // Connect value, and the checks below accept only COM or IP.
            xmlNode = xmlConnectionNode.SelectSingleNode(NODE_TYPE);
            if (xmlNode == null) return null;
            try
            {
                DeviceParameters.Connection connectionType =
                    (DeviceParameters.Connection)(Enum.Parse(typeof(DeviceParameters.Connection), xmlNode.InnerText, true));
                param.Connect = connectionType;
            }
            catch
            {
            }
            if (param.Connect == DeviceParameters.Connection.COM)
            {
                XmlNode comPortNode = xmlConnectionNode.SelectSingleNode(NODE_COMPORT);
                // A COM connection needs a non-empty PORT. BAUDRATE is optional and is kept only
                // when it parses as an integer.
                if (comPortNode == null || string.IsNullOrEmpty(comPortNode.InnerText)) return null;
                param.ComPort = comPortNode.InnerText;
                XmlNode xmlBaudrate = xmlConnectionNode.SelectSingleNode(NODE_BAUDRATE);
                int value;
                if ((xmlBaudrate != null) && (!string.IsNullOrEmpty(xmlBaudrate.InnerText)) &&
                    (Int32.TryParse(xmlBaudrate.InnerText, out value)))
                    param.bauderate = value;
            }
            else if (param.Connect == DeviceParameters.Connection.IP)
            {
                XmlNode ipAddressNode = xmlConnectionNode.SelectSingleNode(NODE_IPADDRESS);
                if (ipAddressNode == null || string.IsNullOrEmpty(ipAddressNode.InnerText)) return null;
                // IPADDR is read as an address, a colon and a port; only the text before the first
                // colon is parsed as the address. A missing or non-numeric port, or one out of
                // range, throws inside the try, leaves ipAddress null and rejects the device.
                var str = ipAddressNode.InnerText.Split(':');
                IPAddress ipAddress;
                if (IPAddress.TryParse(str[0], out ipAddress))
                {
                    try
                    {
                        param.ipAddress = new IPEndPoint(ipAddress, Convert.ToInt32(str[1]));
                    }
                    catch
                    {
                    }
                    if (param.ipAddress == null)
                    {
                        Trace.TraceError("Error set server listen data!");
                        return null;
                    }
                }
                else return null;
            }
            else return null;

            XmlNode xmlTimeSettingsNode = node.SelectSingleNode(NODE_SA);
            // описание таймингов
            if ((xmlTimeSettingsNode != null) && xmlTimeSettingsNode.HasChildNodes)
            {
                XmlNode xmlTimeNode = xmlTimeSettingsNode.SelectSingleNode(NODE_SA_WAITACK);
                int value;
                if ((xmlTimeNode != null) && (!String.IsNullOrEmpty(xmlTimeNode.InnerText)) &&
                    (Int32.TryParse(xmlTimeNode.InnerText, out value)))
                {
                    // Values below 300 are taken as seconds: WAITACK 5 becomes 5000 ms, while 300
                    // or more is kept as milliseconds, so 1500 stays 1500 ms. A text that is not
                    // an integer leaves the default.
                    if (value < MAGICNUMBER_SECONDS_MS) value *= 1000; // принимаем значения в секундах
                    param.waitACKms = value;
                }
                xmlTimeNode = xmlTimeSettingsNode.SelectSingleNode(NODE_SA_WAITPACK);
                if ((xmlTimeNode != null) && (!String.IsNullOrEmpty(xmlTimeNode.InnerText)) &&
                    (Int32.TryParse(xmlTimeNode.InnerText, out value)))
                {
                    if (value < MAGICNUMBER_SECONDS_MS) value *= 1000; // принимаем значения в секундах
                    param.waitPacketms = value;
                }
            }
            // GUI is optional. A malformed GUI address is only logged, and the device is still
            // accepted with ipAddressGUI unset.
            XmlNode guiNode = node.SelectSingleNode(NODE_GUI);
            if (guiNode != null && guiNode.HasChildNodes)
            {
                XmlNode ipAddressNode = guiNode.SelectSingleNode(NODE_IPADDRESS);
                if (ipAddressNode != null && !string.IsNullOrEmpty(ipAddressNode.InnerText))
                {
                    var str = ipAddressNode.InnerText.Split(':');
                    IPAddress ipAddress;
                    if (IPAddress.TryParse(str[0], out ipAddress))
                    {
                        try
                        {
                            param.ipAddressGUI = new IPEndPoint(ipAddress, Convert.ToInt32(str[1]));
                        }
                        catch
                        {
                        }
                        if (param.ipAddressGUI == null)
                        {
                            Trace.TraceError("Error param GUI!");
                        }
                    }
                }
            }
            return param;
        }

        private static ErrCode SetOutput(XmlNode nodeOutput, ConfigParameters config)
        {
            // An OUTPUT element with children is required. Without an SSL element the other output
            // settings keep their current values.
            ErrCode resultError = ErrCode.CONFIG_ERROR_OUTPUT;
            if (nodeOutput != null && nodeOutput.HasChildNodes)
            {
                XmlNode xmlNode = nodeOutput.SelectSingleNode(NODE_USE_SSL);
                if (xmlNode != null && !String.IsNullOrEmpty(xmlNode.InnerText))
                {
                    // Reset first so that any SSL value other than ON (case-insensitive),
                    // including one that fails to parse, leaves SSL off.
                    config.output.IsSsl = false;
                    try
                    {
                        OutputParameters.SslUse sslUse = (OutputParameters.SslUse)(Enum.Parse(typeof(OutputParameters.SslUse), xmlNode.InnerText, true));
                        config.output.IsSsl = (sslUse == OutputParameters.SslUse.ON);
                    }
                    catch
                    {                                            
                    }
                    if (config.output.IsSsl)
                    {
                        XmlNode certNode = nodeOutput.SelectSingleNode(NODE_CERT_NAME);
                        if (certNode == null || String.IsNullOrEmpty(certNode.InnerText))
                        {
                            // With SSL on, a certificate name is mandatory.
                            return ErrCode.CONFIG_ERROR_OUTPUT;
                        }
                        config.output.SslCertName = certNode.InnerText;
                    }
                    XmlNode node = nodeOutput.SelectSingleNode(NODE_CHECKNAME);
                    // CHECKNAME is read only when SSL is present, and is compared
                    // case-sensitively; only the exact text "OFF" disables the certificate name
                    // check.
                    if (node != null &&  node.InnerText.Equals("OFF"))
                    {
                        config.output.CheckCertName = false;
                    }
                }
                resultError = ErrCode.OK;
            }
            return resultError;
        }
        #endregion

        #region Events
        /// <summary>
        /// Calls every subscriber in turn on the current thread, which for background exchanges is
        /// the waiting thread started by RunWaitExchange.
        /// </summary>
        protected virtual void OnExchange_Route(int result)
        {
            if (exchangeHandler != null) exchangeHandler(result);
        }
        /// <summary>
        /// Метод, устанавливающий callback-функцию, вызываемую при появлении результатов асинхронного обмена
        /// Т.к. в C# нет указателей на функции, то приходится обходить это посредством делегата.
        /// </summary>
        /// <param name="callback">callback-функция</param>
        /// <added>22.02.2012</added>
        public void SetCallback(IntPtr callback)
        {
            // Wraps a native function pointer as an OnExchangeHandler so unmanaged hosts can
            // subscribe. Each call adds another subscriber, and FreeResources removes them all. A
            // zero pointer makes the marshaller throw; the exception is only traced and nothing is
            // subscribed.
            try
            {
                OnExchangeHandler h = Marshal.GetDelegateForFunctionPointer(callback, typeof (OnExchangeHandler)) as
                                      OnExchangeHandler;
                if (h != null)
                {
                    OnExchange += h; 
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
            }
        }
        #endregion
    }
}
