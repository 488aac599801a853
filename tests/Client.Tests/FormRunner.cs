using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DeskClient.Tests
{
    /// <summary>
    /// Runs a desk form as the user meets it: modal on its own STA thread under Xvfb, the steps posted once it is shown, and
    /// every dialog the code pops (message boxes, pickers) answered by a WinForms timer as ClientStartTests does.
    /// </summary>
    public static class FormRunner
    {
        /// <summary>The texts of the message boxes shown, in order.</summary>
        public static List<string> Messages = new List<string>();

        /// <param name="pCreate">builds the form (on the form thread)</param>
        /// <param name="pSteps">the user's steps on the shown form; the form is closed after them</param>
        /// <param name="pDialog">answers a dialog other than a message box (true: handled)</param>
        /// <returns>the texts of the message boxes shown</returns>
        public static List<string> Run(Func<Form> pCreate, Action<Form> pSteps, Func<Form, bool> pDialog = null)
        {
            Messages = new List<string>();
            Exception lError = null;
            Thread lThread = new Thread(() =>
            {
                try
                {
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    Application.ThreadException += (s, e) => lError = lError ?? e.Exception;
                    using (Form lForm = pCreate())
                    {
                        HashSet<Form> lHandled = new HashSet<Form>();
                        System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer { Interval = 300 };
                        bool lStarted = false;
                        lTimer.Tick += (s, e) =>
                        {
                            // the user's steps, once the form is up
                            if (!lStarted && lForm.Visible)
                            {
                                lStarted = true;
                                lForm.BeginInvoke(new Action(() =>
                                {
                                    try { pSteps(lForm); }
                                    catch (Exception ex) { lError = lError ?? ex; }
                                    finally { lTimer.Stop(); if (!lForm.IsDisposed) lForm.Close(); }
                                }));
                            }
                            foreach (Form lBox in Application.OpenForms.Cast<Form>().Where(F => F != lForm && F.Visible && !lHandled.Contains(F)).ToList())
                            {
                                lHandled.Add(lBox);
                                FieldInfo lText = lBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                                if (lText != null)
                                {
                                    string lMessage = (string)lText.GetValue(lBox);
                                    Messages.Add(lMessage);
                                    lBox.BeginInvoke(new Action(() => lBox.DialogResult = DialogResult.Yes));
                                }
                                else
                                {
                                    lBox.BeginInvoke(new Action(() =>
                                    {
                                        try
                                        {
                                            if (pDialog == null || !pDialog(lBox)) lBox.Close();
                                        }
                                        catch (Exception ex) { lError = lError ?? ex; lBox.Close(); }
                                    }));
                                }
                            }
                        };
                        lTimer.Start();
                        // as the desk opens them: modal
                        lForm.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    lError = lError ?? ex;
                }
            });
            lThread.SetApartmentState(ApartmentState.STA);
            lThread.Start();
            Assert.True(lThread.Join(TimeSpan.FromSeconds(90)), "the form did not close: " + lError + " open: "
                + string.Join(",", Application.OpenForms.Cast<Form>().Select(F => F.GetType().Name)) + " messages: " + string.Join(" | ", Messages));
            if (lError != null)
                throw new Exception("the form failed: " + lError, lError);
            return Messages;
        }

        public static T Find<T>(Control pRoot, string pName) where T : Control
        {
            return (T)pRoot.Controls.Find(pName, true).Single();
        }

        public static string Tag()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }
    }
}
