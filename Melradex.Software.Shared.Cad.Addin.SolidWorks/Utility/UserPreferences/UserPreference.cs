using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility.UserPreferences
{
    /// <summary>
    /// A user preference of a document; <see cref="Reset"/> restores the value it had when this
    /// object was created.
    /// </summary>
    public abstract class UserPreference<T>
    {
        private readonly Func<T> _get;
        private readonly Action<T> _set;
        private readonly T _initialValue;

        protected UserPreference(Func<T> get, Action<T> set)
        {
            _get = get;
            _set = set;
            _initialValue = get();
        }

        public T Value
        {
            get { return _get(); }
            set { _set(value); }
        }

        public void Reset()
        {
            Value = _initialValue;
        }
    }

    /// <summary>An integer user preference of a document.</summary>
    public class UserPreferenceInteger : UserPreference<int>
    {
        public UserPreferenceInteger(ModelDoc2 modelDocument, swUserPreferenceIntegerValue_e preference)
            : base(() => modelDocument.GetUserPreferenceIntegerValue((int)preference), value => modelDocument.SetUserPreferenceIntegerValue((int)preference, value))
        {
        }
    }

    /// <summary>A switch user preference of a document.</summary>
    public class UserPreferenceToggle : UserPreference<bool>
    {
        public UserPreferenceToggle(ModelDoc2 modelDocument, swUserPreferenceToggle_e preference)
            : base(() => modelDocument.GetUserPreferenceToggle((int)preference), value => modelDocument.SetUserPreferenceToggle((int)preference, value))
        {
        }
    }
}
