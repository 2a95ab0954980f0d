using System;
using System.ComponentModel;

namespace MVVM
{
    /// <summary>
    /// A display name looked up in the language tables by key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LocalizeAttribute : DisplayNameAttribute
    {
        readonly string _key;

        public LocalizeAttribute(string key)
        {
            _key = key;
        }

        public override string DisplayName
        {
            get { return LanguageManager.GetValue(_key); }
        }
    }
}
