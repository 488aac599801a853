/*
 * Derives from ListView and adds a public doPaintList method with no body, so the list behaves as
 * a plain ListView; Dispose only forwards to the base class.
 */
using JalvaVel;
using System.Windows.Forms;
using ObvoTec;

namespace WelroVex
{
    public class FennolioProductsList : ListView
    {
        #region CONSTRUCTOR AND DISPOSE

        /// <summary>
        /// Constructor
        /// </summary>
        public FennolioProductsList()
        {
        }

        #region DISPOSE

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose (disposing);
        }
        #endregion

        #endregion


        #region PUBLIC METHODS
        #region PAINT

        public void doPaintList()
        {
        }
        #endregion
        #endregion
    }
}
