/*
 * Models one password rule and generates passwords from it. A rule holds a length, the character
 * kinds each part of a password may use, minimum counts per kind and a change interval. Load, Save
 * and Delete each check the acting user's access by id, call DataBaseManager and write an audit
 * entry. GetNewPassword reloads the rule, splits the length into first, middle and last parts,
 * places the required characters, then fills the rest at random. All random draws come from one
 * shared cryptographic generator through NextRandom.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using QuasaVan.Properties;
using QuasaVan;
using AuthParams = BelveVex.AdminUser;
using EventLogManager = BelveVex.AuditLog;
using LogSourceType = BelveVex.AuditState;

namespace BelveVex
{
    [DataContract]
    public class PasswordSettings : IPasswordRule 
    {
        static readonly RandomNumberGenerator secureRandom = new RNGCryptoServiceProvider();

        /// <summary>
        /// Running totals of each character kind placed by the current GetNewPassword call; they
        /// are reset at its start and raised only by AddSymbols.
        /// </summary>
        int countUpper;
        int countLower ;
        int countNumber ;
        int countSymbols ;
        string[] Symbol;
        string[] chars;

        string _Guid;
        string _Name;
        int _Length;
        Int64 _DefaulPasswordChangeTime;
        SymbolSettings _FirstSymbols;
        SymbolSettings _MiddleSymbols;
        SymbolSettings _LastSymbols;
        int _MinimumUpperCaseCount;
        int _MinimumLowerCaseCount;
        int _MinimumNumbersCount;
        int _MinimumSymbolsCount;
        AuthParams CurrentUser; 

        /// <summary>
        /// Leaves the name, length and three SymbolSettings unset until Load or LoadFromDatabase
        /// fills them; the symbol and letter tables are built here so every instance has them.
        /// </summary>
        internal PasswordSettings(string guid, AuthParams currentUser)
        {
            _Guid = guid;
            CurrentUser = currentUser;
            Symbol = new string[] { "!", "#", "$", "%", "&", "*", "?", "@" };
            chars = new string[26];
            for (int i = 0; i < chars.Length; i++)
                chars[i] = ((char)('a' + i)).ToString();
        }

        /// <summary>
        /// Creates a rule with a fresh GUID string as its id; every part allows every kind and all
        /// minimums stay zero.
        /// </summary>
        internal PasswordSettings(string name, int length, AuthParams currentUser)
            : this(System.Guid.NewGuid().ToString(), currentUser)
        {
            _Name = name;
            _Length = length;
            _FirstSymbols = new SymbolSettings(true, true, true, true);
            _MiddleSymbols = new SymbolSettings(true, true, true, true);
            _LastSymbols = new SymbolSettings(true, true, true, true);
        }

        #region IPasswordRule Members

        [DataMember]
        public string Guid
        {
            get { return _Guid; }
            set { }
        }
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        [DataMember]
        public int Length
        {
            get { return _Length; }
            set { _Length = value; }
        }
        [DataMember]
        public Int64 DefaulPasswordChangeTime
        {
            get { return _DefaulPasswordChangeTime; }
            set { _DefaulPasswordChangeTime = value; }
        }
        [DataMember]
        public SymbolSettings FirstSymbols
        {
            get { return _FirstSymbols; }
            set { _FirstSymbols = value; }
        }
        [DataMember]
        public SymbolSettings MiddleSymbols
        {
            get { return _MiddleSymbols; }
            set { _MiddleSymbols = value; }
        }
        [DataMember]
        public SymbolSettings LastSymbols
        {
            get { return _LastSymbols; }
            set { _LastSymbols = value; }
        }
        [DataMember]
        public int MinimumUpperCaseCount
        {
            get { return _MinimumUpperCaseCount; }
            // Negative values are clamped to zero, so -3 is stored as 0; the other three minimum
            // setters do the same, which lets ChangeMinimum decrement a zero without going below
            // it.
            set
            {
                if (value<0)
                    value=0;
                _MinimumUpperCaseCount = value;
            }
        }
        [DataMember]
        public int MinimumLowerCaseCount
        {
            get { return _MinimumLowerCaseCount; }
            set 
            {
                if (value<0)
                    value=0;
                _MinimumLowerCaseCount = value;
            }
        }
        [DataMember]
        public int MinimumNumbersCount
        {
            get { return _MinimumNumbersCount; }
            set 
            {
                if (value<0)
                    value=0;
                _MinimumNumbersCount = value;
            }
        }
        [DataMember]
        public int MinimumSymbolsCount
        {
            get { return _MinimumSymbolsCount; }
            set 
            {
                if (value<0)
                    value=0;
                _MinimumSymbolsCount = value; 
            }
        }

        public void Delete()
        {
            if (String.IsNullOrEmpty(Guid))
                return;
            
            CurrentUser.checkAccess(string.Format(Resources.STR_ERROR_PASSWORDSETTINGSDELETE, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);                        

            DataBaseManager.DeletePasswordSettings(this);
            EventLogManager.LogEvent(CurrentUser.getAuthMetod(), string.Format(Resources.STR_PASSWORDRULEDELETE, Name), true, "", Guid, LogSourceType.PasswordRule);
        }

        /// <summary>
        /// Copies every setting from the stored copy over this object's fields but keeps the id;
        /// the minimums go straight into the fields, so they skip the negative clamp.
        /// </summary>
        public void Load()
        {
            if (String.IsNullOrEmpty(Guid))
                return;

            CurrentUser.checkAccess(string.Format(Resources.STR_ERROR_PASSWORDSETTINGSLOAD, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);

            PasswordSettings tempPass = DataBaseManager.LoadPasswordSettingsByGuid(Guid,CurrentUser);
            _Name = tempPass.Name;
            _Length = tempPass.Length;
            _DefaulPasswordChangeTime = tempPass.DefaulPasswordChangeTime;
            _FirstSymbols = tempPass.FirstSymbols;
            _MiddleSymbols = tempPass.MiddleSymbols;
            _LastSymbols = tempPass.LastSymbols;
            _MinimumUpperCaseCount = tempPass.MinimumUpperCaseCount;
            _MinimumLowerCaseCount = tempPass.MinimumLowerCaseCount;
            _MinimumNumbersCount = tempPass.MinimumNumbersCount;
            _MinimumSymbolsCount = tempPass.MinimumSymbolsCount;
            EventLogManager.LogEvent(CurrentUser.getAuthMetod(), string.Format(Resources.STR_PASSWORDRULELOAD, Name), true, "", Guid, LogSourceType.PasswordRule);
        }
        public  void Save()
        {
            if (String.IsNullOrEmpty(Guid))
                return;

            CurrentUser.checkAccess(string.Format(Resources.STR_ERROR_PASSWORDSETTINGSSAVE, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);

            // Shrinks the minimums to fit Length before storing, so the saved minimums sum to no
            // more than Length.
            ChangeMinimum();
            DataBaseManager.SavePasswordSettings(this, true);
            EventLogManager.LogEvent(CurrentUser.getAuthMetod(), string.Format(Resources.STR_PASSWORDRULESAVE, Name), true, "", Guid, LogSourceType.PasswordRule);
        }

        #endregion
        /// <summary>
        /// Fills the object from stored values with no access check or log entry; each part's flags
        /// come in upper, lower, number, symbols order, and the minimums are taken as given,
        /// without the clamp.
        /// </summary>
        internal void LoadFromDatabase(
            string _guid,
            string _name,
            int _length,
            double _defaulPasswordChangeTime,
            bool _firstUpper,
            bool _firstLower,
            bool _firstNumber,
            bool _firstSymbols,
            bool _middleUpper,
            bool _middleLower,
            bool _middleNumber,
            bool _middleSymbols,
            bool _lastUpper,
            bool _lastLower,
            bool _lastNumber,
            bool _lastSymbols,
            int _minimumUpperCaseCount,
            int _minimumLowerCaseCount,
            int _minimumNumbersCount,
            int _minimumSymbolsCount
        )
        {
            _Guid = _guid;
            _Name = _name;
            _Length = _length;
            // The stored interval is a double, and the cast truncates toward zero, so 2.9 becomes
            // 2.
            _DefaulPasswordChangeTime = (Int64)_defaulPasswordChangeTime;
            _FirstSymbols = new SymbolSettings(_firstUpper, _firstLower, _firstNumber, _firstSymbols);
            _MiddleSymbols = new SymbolSettings(_middleUpper, _middleLower, _middleNumber, _middleSymbols);
            _LastSymbols = new SymbolSettings(_lastUpper, _lastLower, _lastNumber, _lastSymbols);
            _MinimumUpperCaseCount = _minimumUpperCaseCount;
            _MinimumLowerCaseCount = _minimumLowerCaseCount;
            _MinimumNumbersCount = _minimumNumbersCount;
            _MinimumSymbolsCount = _minimumSymbolsCount;

        }
        /// <summary>
        /// While the four minimums sum to more than Length, lowers each by one and recurses; a
        /// minimum already at zero stays there through the setter clamp. For example, Length 10
        /// with minimums 4, 4, 3, 2 (sum 13) becomes 3, 3, 2, 1 (sum 9) after one pass.
        /// </summary>
        private void ChangeMinimum()
        {
            if ((MinimumUpperCaseCount + MinimumLowerCaseCount + MinimumNumbersCount + MinimumSymbolsCount) > Length)
            {
                MinimumUpperCaseCount--;
                MinimumLowerCaseCount--;
                MinimumNumbersCount--;
                MinimumSymbolsCount--;
                ChangeMinimum();
            }
        }

        internal SecureString GetNewPassword()
        {
            // Load runs first, so every new password repeats the access check, reloads the rule
            // from the database and writes a load audit entry.
            Load();
            countUpper = countLower = countNumber = countSymbols = 0;
            // Length splits into equal first and last parts of Length / 4, with the middle taking
            // the rest: Length 10 gives 2, 6, 2 and Length 3 gives 0, 3, 0.
            int firstLength = Length / 4;
            int middleLength = Length - firstLength * 2;
            int lastLength = firstLength;
            string first = string.Empty;
            string middle = string.Empty;
            string last = string.Empty;
            // The flags start false, so the random fill below can happen only after each part has
            // been tried and its latest try added nothing.
            bool firstNotAdded = false;
            bool middleNotAdded = false;
            bool lastNotAdded = false;
            while (first.Length + middle.Length + last.Length < Length)
            {
                // Each pass picks one part at random and lets AddSymbols place at most one of each
                // required kind there; the counters are shared across parts, so a required kind
                // lands in whichever allowing part is picked first.
                switch (NextRandom(0, 3))
                {
                    case 0:
                        first = AddSymbols(FirstSymbols, first, firstLength, out firstNotAdded);
                        break;
                    case 1:
                        middle = AddSymbols(MiddleSymbols, middle, middleLength, out middleNotAdded);
                        break;
                    case 2:
                        last = AddSymbols(LastSymbols, last, lastLength, out lastNotAdded);
                        break;
                }
                // Once no part can take another required character, every part is filled to its
                // size at random and the loop ends; otherwise the loop ends when the three parts
                // together reach Length.
                if (firstNotAdded && middleNotAdded && lastNotAdded)
                {
                    first = Random(FirstSymbols, first, firstLength);
                    middle = Random(MiddleSymbols, middle, middleLength);
                    last = Random(LastSymbols, last, lastLength);
                    break;
                }
            }

            SecureString result = Converter.StringToSecurityString(first + middle + last);
            first = null;
            middle = null;
            last = null;
            return result;
        }
        /// <summary>
        /// Tries kinds in the order lower, upper, symbol, number, adding one of each when the part
        /// allows it, still has room and the running count is below its minimum; isNoAdd stays true
        /// only if nothing was added. For example, an empty part of size 2 with lower and upper
        /// minimums of 1 gets one lowercase and then one uppercase letter.
        /// </summary>
        private string AddSymbols(SymbolSettings settings, string str, int length, out bool isNoAdd)
        {
            isNoAdd = true;
            if (settings.IsLowerCase && str.Length < length && countLower < MinimumLowerCaseCount)
            {
                str += GetLower();
                countLower++;
                isNoAdd = false;
            }
            if (settings.IsUpperCase && str.Length < length && countUpper < MinimumUpperCaseCount)
            {
                str += GetUpper();
                countUpper++;
                isNoAdd = false;
            }
            if (settings.IsSymbols && str.Length < length && countSymbols < MinimumSymbolsCount)
            {
                str += GetSymbol();
                countSymbols++;
                isNoAdd = false;
            }
            if (settings.IsNumbers && str.Length < length && countNumber < MinimumNumbersCount)
            {
                str += GetNumber();
                countNumber++;
                isNoAdd = false;
            }
            return str;
        }
        /// <summary>
        /// Picks one of four kinds per pass and appends a character only if the part allows that
        /// kind, so passes that hit a disallowed kind add nothing and the loop keeps drawing until
        /// the part reaches its size.
        /// </summary>
        private string Random(SymbolSettings settings, string str, int length)
        {
            // a position that allows no kind of character takes any kind
            bool any = !(settings.IsSymbols || settings.IsNumbers || settings.IsLowerCase || settings.IsUpperCase);
            while (str.Length < length)
            {
                switch (NextRandom(0, 4))
                {
                    case 0:
                        if (settings.IsSymbols || any) str += GetSymbol();
                        break;
                    case 1:
                        if (settings.IsNumbers || any) str += GetNumber();
                        break;
                    case 2:
                        if (settings.IsLowerCase || any) str += GetLower();
                        break;
                    case 3:
                        if (settings.IsUpperCase || any) str += GetUpper();
                        break;
                }
            }
            return str;
        }
        private string GetSymbol()
        {
            return Symbol[NextRandom(0, Symbol.Length)];
        }
        private string GetNumber()
        {
            return NextRandom(0, 10).ToString();
        }
        /// <summary>
        /// chars holds only lowercase letters, so GetLower and GetUpper draw the same uniform
        /// letter and differ only in case conversion.
        /// </summary>
        private string GetLower()
        {
            return GetChar().ToLower();
        }
        private string GetUpper()
        {
            return GetChar().ToUpper();
        }
        private string GetChar()
        {
            return chars[NextRandom(0, chars.Length)];
        }
        /// <summary>
        /// Returns a uniform integer from minValue up to but not including maxValue, and needs
        /// maxValue to be above minValue, which every call here satisfies. Draws at or above limit,
        /// the largest multiple of range that fits in a uint, are repeated so the remainder is
        /// unbiased. For range 10, uint.MaxValue % 10 is 5 and limit is 4294967290, so only the six
        /// top values are redrawn.
        /// </summary>
        private static int NextRandom(int minValue, int maxValue)
        {
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - uint.MaxValue % range;
            byte[] buffer = new byte[4];
            uint value;
            do
            {
                secureRandom.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            }
            while (value >= limit);
            return (int)(minValue + value % range);
        }

    }
}
