/*
 * Sets up shared objects when created: a new resources object always, and, only when
 * SdlCache.ActiveVenue is set, user, rate name and invoice layout objects plus the refresh list.
 */
namespace BelraBex
{
    public class SdhProject
    {
        /// <summary>
        /// Static fields, so each new SdhProject replaces what every instance sees.
        /// </summary>
        private static SBase.SdlResources mResources;
        private static SdlRefresh mRefreshes;

        public SdhProject()
        {
            mResources = new SBase.SdlResources();
            if (SdlCache.ActiveVenue == null)
                return;

            new SdlUsers();
            new SdhRateNames();
            new SdhInvoiceLayout();

            mRefreshes = new SdlRefresh();
        }
        public void close()
        {

        }
        public SdlRefresh refreshList
        {
            get { return mRefreshes; }
            set { mRefreshes = value; }
        }
    }
}
