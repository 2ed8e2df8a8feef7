/*
 * Supplies localized strings for property attributes. UICultureInfo holds one shared culture for
 * lookups, and setting it also retargets StringInformationRes and reinitializes PSSyncInformation.
 * GetLocalizedString looks a key up in PropertyRes, and the category, display name and description
 * attributes take their text from it.
 */
using System.ComponentModel;
using System.Globalization;
using System.Resources;

using DormeMex.ClientLibrary.Resources;
using DormeMex.ClientLibrary.Sync;
namespace DormeMex.ClientLibrary.Property
{
    public class PSLocalizedHelper
    {
        private static CultureInfo _uICultureInfo;
        public static CultureInfo UICultureInfo
        {
            get
            {
                if (_uICultureInfo == null)
                {
                    // Defaults to the UI culture, and the value is fixed on first read.
                    _uICultureInfo = CultureInfo.CurrentUICulture;
                }
                return _uICultureInfo;
            }
            set
            {
                _uICultureInfo = value;
                StringInformationRes.Culture = value;
                PSSyncInformation.Initialize();
            }
        }

        public static string GetLocalizedString(string key)
        {
            ResourceManager manager = new ResourceManager(typeof(PropertyRes));
            string msg = null;

            // Tries the chosen culture and then each parent, stopping before the invariant
            // culture. For example, fr-CA is tried, then fr, and then the loop stops. If the
            // culture is already invariant, the loop never runs, and an unmatched key is returned
            // unchanged.
            for (CultureInfo current = UICultureInfo;
                (msg == null) && (!ReferenceEquals(current, CultureInfo.InvariantCulture));
                current = current.Parent)
            {
                msg = (string)manager.GetObject(key, current);
            }
            return (msg == null) ? key : msg;
        }
    }


    internal sealed class PSCategoryAttribute : CategoryAttribute
    {
        public PSCategoryAttribute(string categoryKey) : base(categoryKey) { }

        /// <summary>
        /// CategoryAttribute calls this hook to turn the key passed to the constructor into the
        /// shown category text.
        /// </summary>
        protected override string GetLocalizedString(string key)
        {
            return PSLocalizedHelper.GetLocalizedString(key);
        }
    }

    internal sealed class PSDisplayNameAttribute : DisplayNameAttribute
    {
        private string _DisplayName;

        /// <summary>
        /// The lookup runs once, when the attribute is built. A culture set afterwards does not
        /// change an instance that already exists.
        /// </summary>
        public PSDisplayNameAttribute(string name) : base(name)
        {
            _DisplayName = PSLocalizedHelper.GetLocalizedString(name);
        }

        public override string DisplayName
        {
            get { return _DisplayName; }
        }
    }


    internal sealed class PSDescriptionAttribute : DescriptionAttribute
    {
        private string _Description;

        /// <summary>
        /// The base constructor without arguments is used, so only the localized field, read
        /// through the override, carries the text.
        /// </summary>
        public PSDescriptionAttribute(string name)
        {
            _Description = PSLocalizedHelper.GetLocalizedString(name);
        }

        public override string Description
        {
            get { return _Description; }
        }
    }
}
