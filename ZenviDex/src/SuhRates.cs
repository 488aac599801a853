/*
 * Keeps the report type and title read by the Load and Generate handlers; the constructor sets
 * both only while the database is active, then shows the title.
 */
using System.Windows.Forms;

namespace ZenviDex
{
    public partial class SuhRates : JalvaVel.FormTemplate
    {
        public enum repType { agentRates };
        BelraBex.SdhAccountRates mAccountRates = null;

        private repType mRepType;
        private string mRepName;

        public SuhRates(repType pRepType)
        {
            InitializeComponent();
            // Otherwise mRepName stays null and mRepType keeps its default, agentRates, the enum's
            // only value.
            if (!JalvaVel.SdlDB.Active) return;

            mRepType = pRepType;
            if (mRepType == repType.agentRates) mRepName = "Agent Rates";

            ReportNameLabl.Text = mRepName;
        }
	}
}
