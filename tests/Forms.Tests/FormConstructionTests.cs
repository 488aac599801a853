using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using DeskClient.Tests;
using Server.Tests;
using Xunit;
using Xunit.Abstractions;

namespace DeskForms.Tests
{
    /// <summary>Every form and control of the desk client (WelroVex and the SharedUtils, ObvoTec and ZenviDex forms it opens) built under Xvfb behind the login.</summary>
    [Collection("Server")]
    public class FormConstructionTests
    {
        private readonly ServerFixture mFixture;
        private readonly ITestOutputHelper mOutput;

        public FormConstructionTests(ServerFixture pFixture, ITestOutputHelper pOutput)
        {
            mFixture = pFixture;
            mOutput = pOutput;
        }

        [Fact]
        public void Every_form_and_control_constructor_finds_its_resources()
        {
            DeskFixture.Start(mFixture);
            Type[] lTypes;
            // the desk's forms (WelroVex) and those of the parts it opens: SharedUtils (cash-up, stock), ObvoTec (interfaces, setup), ZenviDex (reports)
            lTypes = new[] { typeof(WelroVex.ShRESForm), typeof(SharedUtils.SuhCashUp), typeof(ObvoTec.SuhPostForm), typeof(ZenviDex.SuhReportForm) }
                .SelectMany(A =>
                {
                    try { return A.Assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { return ex.Types.Where(T => T != null).ToArray(); }
                }).ToArray();
            lTypes = lTypes.Where(T => (typeof(Form).IsAssignableFrom(T) || typeof(UserControl).IsAssignableFrom(T))
                                       && !T.IsAbstract && !T.ContainsGenericParameters && T.GetConstructors().Length > 0)
                           .OrderBy(T => T.FullName).ToArray();

            List<string> lResourceFaults = new List<string>(), lOtherFaults = new List<string>(), lDialogs = new List<string>(), lRetried = new List<string>();
            string lCurrent = null;
            Exception lError = null;
            Thread lThread = new Thread(() =>
            {
                try
                {
                    // A constructor that shows a message box or dialog: note it and close it.
                    System.Windows.Forms.Timer lCloser = new System.Windows.Forms.Timer { Interval = 300 };
                    lCloser.Tick += (s, e) =>
                    {
                        foreach (Form lOpen in Application.OpenForms.Cast<Form>().ToList())
                        {
                            FieldInfo lText = lOpen.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            lDialogs.Add(lCurrent + ": " + (lText == null ? lOpen.GetType().Name + " " + lOpen.Text : (string)lText.GetValue(lOpen)));
                            lOpen.Close();
                        }
                    };
                    lCloser.Start();
                    foreach (Type lType in lTypes)
                    {
                        lCurrent = lType.FullName;
                        ConstructorInfo lConstructor = lType.GetConstructors().OrderBy(C => C.GetParameters().Length)
                            .ThenBy(C => C.GetParameters().Count(P => !P.ParameterType.IsValueType)).First();
                        // Nulls first; where a null throws before InitializeComponent (no control built yet), empty objects.
                        Exception lFault = Construct(lType, lConstructor, false);
                        if (lFault is NotBuilt)
                        {
                            lRetried.Add(lType.Name);
                            lFault = Construct(lType, lConstructor, true);
                        }
                        if (lFault != null)
                        {
                            Exception lInner = lFault is NotBuilt || lFault is TargetInvocationException && lFault.InnerException != null ? lFault.InnerException : lFault;
                            string lLine = lType.FullName + ": " + lInner.GetType().Name + ": " + lInner.Message.Split('\n')[0] + " " + Where(lInner);
                            (IsResourceFault(lInner) ? lResourceFaults : lOtherFaults).Add(lLine);
                        }
                    }
                    lCloser.Stop();
                }
                catch (Exception ex)
                {
                    lError = ex;
                }
            });
            lThread.SetApartmentState(ApartmentState.STA);
            lThread.Start();
            Assert.True(lThread.Join(TimeSpan.FromMinutes(2.5)), "stuck constructing " + lCurrent);
            Assert.Null(lError);

            mOutput.WriteLine(lTypes.Length + " forms and controls constructed");
            foreach (string lLine in lOtherFaults) mOutput.WriteLine("not a resource fault: " + lLine);
            if (lRetried.Count > 0) mOutput.WriteLine("built again with empty objects for nulls that threw before InitializeComponent: " + string.Join(", ", lRetried));
            foreach (string lLine in lDialogs) mOutput.WriteLine("dialog closed: " + lLine);
            Assert.True(lResourceFaults.Count == 0, string.Join("\n", lResourceFaults));
        }

        /// <summary>
        /// Forms whose resources laid controls out of sight, shown as the desk opens them: every visible control lies inside
        /// its parent's client area (the venue's addresses, the merge list and buttons, the check-out's document buttons,
        /// the Internet form's room grid, the POS rate rules' Add and the stock and weekly bookings report dialogs' inputs at the
        /// designer's pixels, the report dialogs' Generate at the height their report gives them); the product setup (both views),
        /// the GL codes and the POS interface setup lay no field or button over another, and the POS setup's Term, Acc and Split stand
        /// beside their position boxes.
        /// </summary>
        [Fact]
        public void The_forms_show_every_control_inside_its_parent()
        {
            DeskFixture.Start(mFixture);
            List<string> lOutside = new List<string>();
            foreach (Func<Form> lCreate in new Func<Form>[] { () => new WelroVex.SuhVenueForm(), () => new WelroVex.SuhMergeContacts(),
                () => new WelroVex.SuhQuickCheckOut(), () => new WelroVex.SuhInternetForm(), () => new WelroVex.FennolioPosRateRules(),
                () => new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockHistory), () => new ZenviDex.FennolioBookingsForm(true),
                () => new ZenviDex.SuhExcelForm(ZenviDex.SuhExcelForm.ReportName.DepartmentalSumByProd), () => new ZenviDex.SuhAgeAnalysis(ZenviDex.SuhAgeAnalysis.ReportName.Aged),
                () => new WelroVex.ExtraProductSetup(), () => new WelroVex.SuhGLCodes(), () => { PMSAPI.PosInfo lInfo = new PMSAPI.PosInfo(); lInfo.LoadAll(); return new ObvoTec.SuhPosSetupForm(lInfo); } })
                FormRunner.Run(lCreate, F =>
                {
                    if (F.GetType() == typeof(WelroVex.SuhInternetForm)) F.Controls.Find("tabControlInternet", false).Cast<TabControl>().Single().SelectedIndex = 2;
                    Outside(F, lOutside);
                    if (F is WelroVex.ExtraProductSetup)
                    {
                        Overlapping(F, lOutside);
                        F.Controls.Find("ViewDeletedCheckBox", false).Cast<CheckBox>().Single().Checked = true;
                        Outside(F, lOutside);
                        Overlapping(F, lOutside);
                    }
                    if (F is WelroVex.SuhGLCodes) Overlapping(F, lOutside);
                    if (F is ObvoTec.SuhPosSetupForm)
                    {
                        Overlapping(F, lOutside);
                        foreach (string lName in new[] { "Term", "Acc", "Split" })
                        {
                            Control lLabel = F.Controls.Find(lName + "Label", true).Single(), lBox = F.Controls.Find(lName + "FColComboBox", true).Single();
                            if (lBox.Parent != lLabel.Parent || lBox.Top > lLabel.Bottom || lBox.Bottom < lLabel.Top || lBox.Left < lLabel.Right)
                                lOutside.Add(F.Name + ": " + lLabel.Name + " " + lLabel.Bounds + " has not " + lBox.Name + " " + lBox.Bounds + " beside it");
                        }
                    }
                });
            Assert.Empty(lOutside);
        }

        /// <summary>Visible fields and buttons (controls without children, labels aside) that lie over one another on the screen.</summary>
        private static void Overlapping(Form pForm, List<string> pOver)
        {
            List<Control> lShown = new List<Control>();
            Action<Control> lAdd = null;
            lAdd = P => { foreach (Control C in P.Controls) if (C.Visible) { if (C.Controls.Count > 0) lAdd(C); else if (!(C is Label)) lShown.Add(C); } };
            lAdd(pForm);
            for (int i = 0; i < lShown.Count; i++)
                for (int j = i + 1; j < lShown.Count; j++)
                    if (lShown[i].Parent.RectangleToScreen(lShown[i].Bounds).IntersectsWith(lShown[j].Parent.RectangleToScreen(lShown[j].Bounds)))
                        pOver.Add(pForm.Name + ": " + lShown[i].Name + " " + lShown[i].Bounds + " over " + lShown[j].Name + " " + lShown[j].Bounds);
        }

        private static void Outside(Control pParent, List<string> pOutside)
        {
            foreach (Control lChild in pParent.Controls)
            {
                if (!lChild.Visible) continue;
                if (lChild.Dock == DockStyle.None && !(pParent is TabControl) && !(pParent is ScrollableControl && ((ScrollableControl)pParent).AutoScroll)
                    && !new System.Drawing.Rectangle(System.Drawing.Point.Empty, pParent.ClientSize).Contains(lChild.Bounds))
                    pOutside.Add(pParent.FindForm().Name + ": " + lChild.Name + " " + lChild.Bounds + " outside " + pParent.Name + " " + pParent.ClientSize);
                Outside(lChild, pOutside);
            }
        }

        /// <summary>Marks a constructor that threw before it built any control.</summary>
        private class NotBuilt : Exception
        {
            public NotBuilt(Exception pInner) : base("", pInner) { }
        }

        /// <summary>Runs the constructor on a fresh object and disposes it even when it throws; the fault, or null.</summary>
        private static Exception Construct(Type pType, ConstructorInfo pConstructor, bool pEmptyObjects)
        {
            Control lObject = (Control)FormatterServices.GetUninitializedObject(pType);
            try
            {
                pConstructor.Invoke(lObject, pConstructor.GetParameters().Select(P => DefaultOf(P.ParameterType, pEmptyObjects)).ToArray());
                return null;
            }
            catch (Exception ex)
            {
                Exception lInner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                bool lBuilt = lObject.Controls.Count > 0;
                for (Type lType = pType; !lBuilt && lType.Assembly != typeof(Form).Assembly; lType = lType.BaseType)
                    lBuilt = lType.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .Any(F => typeof(IComponent).IsAssignableFrom(F.FieldType) && F.GetValue(lObject) != null);
                return lBuilt || pEmptyObjects ? lInner : new NotBuilt(lInner);
            }
            finally
            {
                try { lObject.Dispose(); } catch (Exception) { }
            }
        }

        /// <summary>The simplest value of a parameter: null (or an empty object), 0, false, today, the first enum member.</summary>
        private static object DefaultOf(Type pType, bool pEmptyObjects)
        {
            if (pType == typeof(DateTime)) return DateTime.Today;
            if (pType.IsEnum) return Enum.GetValues(pType).GetValue(0);
            if (pType.IsValueType) return Activator.CreateInstance(pType);
            if (!pEmptyObjects) return null;
            if (pType == typeof(string)) return "";
            if (typeof(IComponent).IsAssignableFrom(pType)) return null;
            if (pType.IsArray) return Array.CreateInstance(pType.GetElementType(), 0);
            return pType.GetConstructor(Type.EmptyTypes) != null && !pType.IsAbstract ? Activator.CreateInstance(pType) : null;
        }

        /// <summary>A missing resource anywhere in the chain, or a throw out of InitializeComponent or the resource reading.</summary>
        private static bool IsResourceFault(Exception pError)
        {
            for (Exception lError = pError; lError != null; lError = lError.InnerException)
            {
                string lTrace = lError.StackTrace ?? "";
                if (lError is MissingManifestResourceException || lTrace.Contains("InitializeComponent")
                    || lTrace.Contains("System.Resources.") || lTrace.Contains("ComponentResourceManager")) return true;
            }
            return false;
        }

        /// <summary>A validator made after the program's first one marks a field as that one does.</summary>
        [Fact]
        public void A_second_validator_marks_a_wrong_email()
        {
            new SharedUtils.FennolioValidate();
            bool lOkay = true;
            new SharedUtils.FennolioValidate().IsEmail(new TextBox { Text = "desk" }, ref lOkay);
            Assert.False(lOkay);
        }

        /// <summary>A Tab on the last cell of the grid that tabs through its cells (the goods received and order grids) goes back to its first cell.</summary>
        [Fact]
        public void A_tab_on_the_last_cell_of_a_tabbing_grid_goes_back_to_its_first_cell()
        {
            using (Form lForm = new Form())
            {
                SharedUtils.TabDataGridView lGrid = new SharedUtils.TabDataGridView { AllowUserToAddRows = false };
                lGrid.Columns.Add("Product", "Product");
                lGrid.Columns.Add("Units", "Units");
                lGrid.Rows.Add("Brandy", "2");
                lGrid.Rows.Add("Gin", "3");
                lForm.Controls.Add(lGrid);
                lForm.Show();
                lGrid.CurrentCell = lGrid.Rows[1].Cells[1];

                // the key as the form hands it to the grid
                typeof(SharedUtils.TabDataGridView).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lGrid, new object[] { Keys.Tab });

                Assert.Equal(new[] { 0, 0 }, new[] { lGrid.CurrentCell.RowIndex, lGrid.CurrentCell.ColumnIndex });
            }
        }

        /// <summary>The first frame of the project's own code in the trace.</summary>
        private static string Where(Exception pError)
        {
            string[] lFrames = (pError.StackTrace ?? "").Split('\n');
            return (lFrames.FirstOrDefault(F => !F.Contains(" System.") && !F.Contains(" Mono.")) ?? lFrames[0]).Trim();
        }
    }
}
