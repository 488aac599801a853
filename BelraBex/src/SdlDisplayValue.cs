/*
 * Pairs an arbitrary value with the text shown for it; the two-argument constructor sets both
 * through the properties, and the parameterless one leaves them null for later assignment.
 */
namespace BelraBex
{
    public class SdlDisplayValue
    {
        private object mValue;
        private string mDisplay;

        public SdlDisplayValue()
        {
        }

        public SdlDisplayValue(object val, string display)
        {
            Value = val;
            Display = display;
        }

        public object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }

        public string Display
        {
            get
            {
                return mDisplay;
            }
            set
            {
                mDisplay = value;
            }
        }
    }

}
