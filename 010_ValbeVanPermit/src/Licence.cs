/*
 * Decodes a stored licence blob or key for one machine serial and fills a Licence with its status,
 * plan, deployment, options and expiry. Licencing seeds every permutation and all padding from the
 * serial, so encoding and decoding only match for the same serial. Validate(byte[]) runs
 * Deserialize before the key check because that call stores the blob's date code as the last-seen
 * date, which the check compares against the current date.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ValbeVan.Permit
{
    public class Licence
    {
        private readonly string _serial;
        private readonly string _lowkey;

        public Licence(DateTime currentDate,DateTime lastDate, string serial)
        {
            _lowkey = "";
            _serial = serial;
            SPhrase = serial;
            Status = LicenceStatus.NotLicenced;
            CurrentDate = currentDate;
            LastDate = lastDate;
        }
        /// <summary>
        /// The key must hold at least 25 characters: the first 20 become Key, character 20 encodes
        /// deployment and plan, and characters 21 onward carry the option flags read by
        /// LicenceOptions.
        /// </summary>
        public Licence(DateTime currentDate,DateTime lastDate, string serial, string key) 
            : this(currentDate, lastDate, serial)
        {
            _lowkey = key;
            Serial = (_lowkey.Substring(20, 5) + _serial).Replace("-", string.Empty);
            Key = _lowkey.Substring(0, 20);
            Options = new LicenceOptions(_lowkey);
            // The value for character 20 is written as two digits, the first becoming Deployment
            // and the second Plan; 12 gives deployment 1 and plan 2, while 7 becomes "07", giving
            // deployment 0 and plan 7.
            var deploy = Lib.FromBaseX(_lowkey.Substring(20, 1), 4).ToString("00");
            Deployment = (DeploymentType)int.Parse(deploy.Substring(0,1));
            Plan = (Plans) int.Parse(deploy.Substring(1, 1));
        }

        public string SPhrase { get; }
        public string Serial { get; }
        public string Key { get; }

        public LicenceStatus Status { get; private set; }

        public Plans Plan { get; }
        public DeploymentType Deployment { get; }

        public LicenceOptions Options { get; }

        public DateTime CreatedOn { get; private set; }
        public int Days { get; private set; }
        public DateTime Expiry { get; private set; }
        public int DaysLeft { get; private set; }

        public bool EnableOnlineReporting { get; private set; }
        public bool EnableMultiOutlets { get; private set; }
        public bool EnableWebStore { get; private set; }
        
        public DateTime CurrentDate { get; }
        public DateTime LastDate { get; }
        /// <summary>
        /// Any other status, ValidLicence included, throws, so a valid state can only come through
        /// SetValidLicence.
        /// </summary>
        public void SetInvalidLicence(LicenceStatus status)
        {
            LicenceStatus[] t = {LicenceStatus.InvalidLicence, LicenceStatus.ExpiredLicence, LicenceStatus.DateManipulated};
            if (!t.Contains(status))
            {
                throw new ArgumentOutOfRangeException($"{status} is not valid for this");
            }
            Status = status;
        }
        /// <summary>
        /// features needs at least three entries. The int cast truncates toward zero, so 19.5 days
        /// remaining gives 19.
        /// </summary>
        public void SetValidLicence(DateTime creationDate, int noOfDays, bool[] features)
        {
            CreatedOn = creationDate;
            Days = noOfDays;
            Expiry = CreatedOn.AddDays(Days);
            DaysLeft = (int) Expiry.Subtract(CurrentDate).TotalDays;
            
            EnableOnlineReporting = features[0];
            EnableMultiOutlets = features[1];
            EnableWebStore = features[2];

            Status = LicenceStatus.ValidLicence;
        }
    }

    public class Licencing
    {
        private const int DateCodeValidator = 22120100;
        protected readonly string _serial;
        protected readonly int _code;
        private readonly DateTime _date;
        private DateTime _lastDate;
        private readonly int _pad = 5;
        public Licencing(string serial, DateTime date)
        {
            _date = date;
            _serial = serial;
            // Sum of the serial's character codes; serials with equal sums share one seed.
            _code = serial.ToCharArray().Select(x => Convert.ToInt32(x)).Sum();
        }
        public Licence Validate(byte[] bin)
        {
            var serial = Lib.ByteToString(bin);
            if (serial.StartsWith("-----"))//date manupulated
            {
                var lic = new Licence(_date, _lastDate, _serial);
                lic.SetInvalidLicence(LicenceStatus.DateManipulated);
                return lic;
            }

            // Deserialize is evaluated first and sets _lastDate, which Validate(string) then
            // reads.
            return Validate(Deserialize(serial));
        }
        public Licence Validate(string key)
        {
            if(string.IsNullOrEmpty(_serial)) throw new InvalidOperationException("serial not initialized!");

            var licence = new Licence(_date, _lastDate, _serial, Gbeniwa(key, _code));
            var s = new SKGL.Validate { secretPhase = licence.Serial, Key = Demacate(licence.Key) };
            try
            {
                // Expiry is checked before the clock, so an expired key reports ExpiredLicence
                // even after a rollback; DateManipulated needs the current date plus one hour to
                // still be earlier than the last recorded date.
                if (s.IsExpired || s.DaysLeft < 0)
                    licence.SetInvalidLicence(LicenceStatus.ExpiredLicence);
                else if (_date.AddHours(1) < _lastDate)
                    licence.SetInvalidLicence(LicenceStatus.DateManipulated);
                else if (s.IsValid)
                {
                    licence.SetValidLicence(s.CreationDate, s.SetTime, s.Features);
                }
                else
                    licence.SetInvalidLicence(LicenceStatus.InvalidLicence);
            }
            catch (Exception)
            {
                licence.SetInvalidLicence(LicenceStatus.InvalidLicence);
            }

            return licence;
        }
        /// <summary>
        /// The yyMMddHH number minus DateCodeValidator, in base 36, left-padded to the
        /// five-character width that Deserialize and the bin methods strip.
        /// </summary>
        public string GetDateCode()
            => Lib.ToBaseX(Convert.ToInt32(_date.ToString("yyMMddHH")) - DateCodeValidator, 36).PadLeft(_pad, '0');
        public DateTime ParseDateCode(string code)
        {
            code = (Lib.FromBaseX(code, 36) + DateCodeValidator).ToString();
            return new DateTime(Convert.ToInt16(code.Substring(0,2))+2000,
                Convert.ToInt16(code.Substring(2, 2)), 
                Convert.ToInt16(code.Substring(4, 2)), 
                Convert.ToInt16(code.Substring(6, 2)),0,0);
        }
        /// <summary>
        /// Swaps the leading date code for the current one and keeps the rest, so the next Validate
        /// sees this as the last date.
        /// </summary>
        public byte[] GetNewBin(byte[] bin)
            => Lib.StringToByte(GetDateCode() + Lib.ByteToString(bin).Substring(_pad));
        public byte[] GetLockBin(byte[] bin)
            => Lib.StringToByte("-----" + Lib.ByteToString(bin).Substring(_pad));
        public byte[] GetBin(string serial) => Lib.StringToByte(Serialize(serial));
        /// <summary>
        /// The dash-free key is followed by 482 to 547 padding characters, a count fixed by the
        /// seed, and the whole string is permuted by Sempe.
        /// </summary>
        protected string Serialize(string key)
            => GetDateCode() +
                 Sempe(key.Replace("-", string.Empty) + GenerateRandomKeys(new Random(_code).Next(482, 548), _code), _code);
        private string GenerateRandomKeys(int count, int key)
        {
            var str = string.Empty;
            var rnd = new Random(key);
            var arr = GetSKeys();
            for (var i = 0; i < count; i++)
            {
                var a = rnd.Next(0, arr.Count());
                str += arr[a][rnd.Next(0, arr[a].Count())];
            }
            return str;
        }
        private List<List<string>> GetSKeys()
        {
            var lstArr = new List<List<string>>();

            var cArr = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
            var r1 = new Random(14);

            for (var i = 0; i <= 19; i++)
            {
                var r2 = new Random(r1.Next(0, 2373874));
                var lst = new List<string>();
                // The bound is drawn again on each pass, which also advances r1 and shifts the
                // seeds of later lists.
                for (var j = 0; j <= r1.Next(20, 55); j++)
                    lst.Add(cArr[r2.Next(0, 36)].ToString());
                lstArr.Add(lst);
            }

            return lstArr;
        }
        /// <summary>
        /// Unpermutes everything after the date code and keeps the first 25 characters, the key
        /// ahead of the padding, grouped by Demacate.
        /// </summary>
        protected string Deserialize(string key)
        {
            _lastDate = ParseDateCode(key.Substring(0, _pad));
            return Demacate(Gbeniwa(key.Substring(_pad), _code).Substring(0, 25));
        }
        protected string Demacate(string serial, int n = 5)
            => string.Join("-", Enumerable.Range(0, serial.Length / n).Select(i => serial.Substring(i * n, n)));
        /// <summary>
        /// Returns a seeded permutation of 0..count-1: distinct draws in 111..782 sort the indices
        /// they were drawn at. Draws 500, 120, 700 give "1,0,2". count must not exceed 672 distinct
        /// values, or the loop never ends.
        /// </summary>
        protected string GetArrKeys(int count, int key)
        {
            var r = new Random(key);
            var sArr = new SortedDictionary<int, int>();

            var i = 0;
            while (i <= count - 1)
            {
                var _a = r.Next(111, 783);
                if (sArr.ContainsKey(_a)) continue;
                sArr.Add(_a, i);
                i++;
            }
            return string.Join(",", sArr.Values.ToArray());
        }
        protected string Sempe(string value, int key)
        {
            value = value.Replace("-", string.Empty);
            return string.Join("", GetArrKeys(value.Length, key).Split(',').Select(i => value[Convert.ToInt16(i)]));
        }
        /// <summary>
        /// Inverse of Sempe for the same length and seed: value[i] goes to position perm[i], so
        /// with permutation 1,0,2 Sempe turns "ABC" into "BAC" and this turns it back.
        /// </summary>
        private string Gbeniwa(string value, int key)
        {
            value = value.Replace("-", string.Empty);
            var cArr = new char[value.Length];
            var strArr = GetArrKeys(value.Length, key).Split(',');

            for (var i = 0; i <= value.Length - 1; i++) 
                cArr[Convert.ToInt16(strArr[i])] = value[i];
            return string.Join(string.Empty, cArr);
        }
    }

    public enum LicenceStatus
    {
        ValidLicence, NotLicenced, InvalidLicence, ExpiredLicence, InvalidSystem, DateManipulated
    }
}
