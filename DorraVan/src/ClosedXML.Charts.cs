/*
 * Adds native Excel charts to a workbook that ClosedXML has already written, by editing the saved
 * file with the Open XML SDK. CreateChart turns column letters and row numbers of the current
 * sheet into absolute range formulas and queues them in mCharts. Nothing touches the file until
 * addCharts runs, and mFileName must already hold the saved workbook by then. addCharts groups the
 * queued charts by sheet, gives each sheet a drawing part, and adds a chart part built by
 * buildChart, with an anchor placed in points converted to EMUs.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using C = DocumentFormat.OpenXml.Drawing.Charts;
using S = DocumentFormat.OpenXml.Spreadsheet;
using Xdr = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace DorraVan
{
    /// <summary>
    /// The charts of a report (ClosedXML writes none itself): CreateChart keeps each chart, and when the workbook is
    /// saved they are added to its sheets as drawing parts.
    /// </summary>
    public partial class ClosedXML
    {
        /// <summary>
        /// Holds everything a queued chart needs once the file is reopened: Categories and each
        /// Series entry are finished sheet-qualified formulas, so the worksheet object is no longer
        /// needed.
        /// </summary>
        private struct ChartInfo
        {
            public string Sheet;
            public int Left, Top, Width, Height;
            public string Categories;
            public List<string> Series;
            public string Title;
            public ChartTypes Type;
        }

        private readonly List<ChartInfo> mCharts = new List<ChartInfo>();

        /// <summary>
        /// A chart at pLeft/pTop (points) of pWidth x pHeight on the current sheet: rows pStartRow to pEndRow of column
        /// pFirstCol are the categories, column pSecondCol the values.
        /// </summary>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, string pStartRow, string pEndRow, string pFirstCol, string pSecondCol, string pGraphTitle, ChartTypes pChartType)
        {
            // An empty third column makes the range stop at pSecondCol, so the chart gets exactly
            // one series.
            CreateChart(pLeft, pTop, pWidth, pHeight, pStartRow, pEndRow, pFirstCol, pSecondCol, "", pGraphTitle, pChartType);
        }

        /// <summary>
        /// As above, with a series for every column from pSecondCol to pThirdCol.
        /// </summary>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, string pStartRow, string pEndRow, string pFirstCol, string pSecondCol, string pThirdCol, string pGraphTitle, ChartTypes pChartType)
        {
            // Quotes the sheet name and doubles any inner apostrophe, so a sheet named Bob's gives
            // the prefix 'Bob''s'!, which a formula accepts even when the name has spaces.
            string lSheet = "'" + mWorkSheet.Name.Replace("'", "''") + "'!";
            // Columns go through numbers so the loop can step across letters: pSecondCol "B" and
            // pThirdCol "D" give 2 to 4, which is three series.
            int lFrom = mWorkSheet.Column(pSecondCol).ColumnNumber();
            int lTo = pThirdCol == "" ? lFrom : mWorkSheet.Column(pThirdCol).ColumnNumber();
            List<string> lSeries = new List<string>();
            for (int lCol = lFrom; lCol <= lTo; lCol++)
            {
                string lLetter = mWorkSheet.Column(lCol).ColumnLetter();
                // With sheet Sales and rows 2 to 10, column C gives 'Sales'!$C$2:$C$10.
                lSeries.Add(lSheet + "$" + lLetter + "$" + pStartRow + ":$" + lLetter + "$" + pEndRow);
            }
            // The categories column is written as given, so pFirstCol must already be a column
            // letter; every series shares it.
            mCharts.Add(new ChartInfo
            {
                Sheet = mWorkSheet.Name,
                Left = pLeft, Top = pTop, Width = pWidth, Height = pHeight,
                Categories = lSheet + "$" + pFirstCol + "$" + pStartRow + ":$" + pFirstCol + "$" + pEndRow,
                Series = lSeries,
                Title = pGraphTitle ?? "",
                Type = pChartType
            });
        }

        /// <summary>
        /// Adds the kept charts to the saved file, as the interop writer (FennolioExcelApplication1.CreateChart) draws
        /// them: a pie with labels and no legend, a 100% stacked line with no legend, any other type Excel's default
        /// (clustered column) chart; each titled.
        /// </summary>
        private void addCharts()
        {
            // With nothing queued, the saved file is not reopened.
            if (mCharts.Count == 0)
                return;
            // Opens the file for writing; disposing the document at the end of the block writes
            // the changed package back to mFileName.
            using (SpreadsheetDocument lDoc = SpreadsheetDocument.Open(mFileName, true))
            {
                WorkbookPart lBook = lDoc.WorkbookPart;
                foreach (IGrouping<string, ChartInfo> lGroup in mCharts.GroupBy(c => c.Sheet))
                {
                    // Finds the sheet by the name recorded in CreateChart; First throws if no
                    // sheet has that name.
                    S.Sheet lSheet = lBook.Workbook.Descendants<S.Sheet>().First(s => s.Name == lGroup.Key);
                    WorksheetPart lSheetPart = (WorksheetPart)lBook.GetPartById(lSheet.Id);
                    // Reuses an existing drawings part, so these charts join any pictures or
                    // shapes already on the sheet.
                    DrawingsPart lDrawings = lSheetPart.DrawingsPart ?? lSheetPart.AddNewPart<DrawingsPart>();
                    if (lDrawings.WorksheetDrawing == null)
                        lDrawings.WorksheetDrawing = new Xdr.WorksheetDrawing();
                    // A worksheet links to its drawings part through one drawing element, so one
                    // is added only when the sheet has none yet.
                    if (!lSheetPart.Worksheet.Elements<S.Drawing>().Any())
                    {
                        // the drawing goes before the table parts and extensions, as the schema orders them
                        S.Drawing lDrawing = new S.Drawing { Id = lSheetPart.GetIdOfPart(lDrawings) };
                        OpenXmlElement lAfter = lSheetPart.Worksheet.Elements<S.TableParts>().FirstOrDefault() as OpenXmlElement
                            ?? lSheetPart.Worksheet.Elements<S.WorksheetExtensionList>().FirstOrDefault();
                        if (lAfter != null) lSheetPart.Worksheet.InsertBefore(lDrawing, lAfter); else lSheetPart.Worksheet.Append(lDrawing);
                    }
                    // Drawing ids restart at 1 for each sheet; the post-increment gives Id 1 and
                    // Name "Chart 1", then 2 for the next chart.
                    uint lID = 1;
                    foreach (ChartInfo lInfo in lGroup)
                    {
                        ChartPart lChartPart = lDrawings.AddNewPart<ChartPart>();
                        lChartPart.ChartSpace = buildChart(lInfo);
                        // Positions and sizes are in points, multiplied by 12700 to get EMUs: a
                        // Left of 72 starts 914400 EMUs, one inch, from the sheet's left edge,
                        // whatever the cell sizes are.
                        lDrawings.WorksheetDrawing.Append(new Xdr.AbsoluteAnchor(
                            new Xdr.Position { X = lInfo.Left * 12700L, Y = lInfo.Top * 12700L },
                            new Xdr.Extent { Cx = lInfo.Width * 12700L, Cy = lInfo.Height * 12700L },
                            new Xdr.GraphicFrame(
                                new Xdr.NonVisualGraphicFrameProperties(new Xdr.NonVisualDrawingProperties { Id = lID, Name = "Chart " + lID++ }, new Xdr.NonVisualGraphicFrameDrawingProperties()),
                                new Xdr.Transform(new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = 0, Cy = 0 }),
                                new A.Graphic(new A.GraphicData(new C.ChartReference { Id = lDrawings.GetIdOfPart(lChartPart) }) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/chart" })) { Macro = "" },
                            new Xdr.ClientData()));
                    }
                    // Saves both parts explicitly, so the new anchors and the drawing reference
                    // are in the package before it is disposed.
                    lDrawings.WorksheetDrawing.Save();
                    lSheetPart.Worksheet.Save();
                }
            }
        }

        private static C.ChartSpace buildChart(ChartInfo pInfo)
        {
            // Picks the plot element from the type. Pies vary the colour per slice, lines are
            // grouped as percent stacked, and every other type becomes a clustered column bar
            // chart.
            bool lPie = pInfo.Type == ChartTypes.xlPie;
            OpenXmlCompositeElement lPlot;
            if (lPie)
                lPlot = new C.PieChart(new C.VaryColors { Val = true });
            else if (pInfo.Type == ChartTypes.xlLineStacked100)
                lPlot = new C.LineChart(new C.Grouping { Val = C.GroupingValues.PercentStacked }, new C.VaryColors { Val = false });
            else
                lPlot = new C.BarChart(new C.BarDirection { Val = C.BarDirectionValues.Column }, new C.BarGrouping { Val = C.BarGroupingValues.Clustered }, new C.VaryColors { Val = false });

            // Index and order i keep the series in the sequence CreateChart built.
            for (int i = 0; i < pInfo.Series.Count; i++)
            {
                OpenXmlElement[] lParts =
                {
                    new C.Index { Val = (uint)i }, new C.Order { Val = (uint)i },
                    new C.CategoryAxisData(new C.StringReference(new C.Formula(pInfo.Categories))),
                    new C.Values(new C.NumberReference(new C.Formula(pInfo.Series[i])))
                };
                if (lPie)
                    lPlot.Append(new C.PieChartSeries(lParts));
                else if (pInfo.Type == ChartTypes.xlLineStacked100)
                    lPlot.Append(new C.LineChartSeries(lParts));
                else
                    lPlot.Append(new C.BarChartSeries(lParts));
            }
            // These elements come after the series because the chart schema fixes the order of a
            // plot's children. Pie labels show the category name and the percentage only.
            if (lPie)
            {
                lPlot.Append(new C.DataLabels(new C.ShowLegendKey { Val = false }, new C.ShowValue { Val = false }, new C.ShowCategoryName { Val = true },
                    new C.ShowSeriesName { Val = false }, new C.ShowPercent { Val = true }, new C.ShowBubbleSize { Val = false }));
                lPlot.Append(new C.FirstSliceAngle { Val = 0 });
            }
            else
            {
                if (lPlot is C.LineChart) lPlot.Append(new C.ShowMarker { Val = true });
                // Axis ids 1 and 2 tie the plot to the category and value axes below, each naming
                // the other as its crossing axis.
                lPlot.Append(new C.AxisId { Val = 1 }, new C.AxisId { Val = 2 });
            }

            C.PlotArea lArea = new C.PlotArea(new C.Layout(), lPlot);
            // Pies have no axes, so only bar and line charts get them.
            if (!lPie)
            {
                lArea.Append(new C.CategoryAxis(new C.AxisId { Val = 1 }, new C.Scaling(new C.Orientation { Val = C.OrientationValues.MinMax }),
                    new C.Delete { Val = false }, new C.AxisPosition { Val = C.AxisPositionValues.Bottom }, new C.CrossingAxis { Val = 2 }));
                lArea.Append(new C.ValueAxis(new C.AxisId { Val = 2 }, new C.Scaling(new C.Orientation { Val = C.OrientationValues.MinMax }),
                    new C.Delete { Val = false }, new C.AxisPosition { Val = C.AxisPositionValues.Left }, new C.MajorGridlines(), new C.CrossingAxis { Val = 1 }));
            }

            // A rich-text title with AutoTitleDeleted false makes Excel show pInfo.Title.
            C.Chart lChart = new C.Chart(
                new C.Title(new C.ChartText(new C.RichText(new A.BodyProperties(), new A.ListStyle(), new A.Paragraph(new A.Run(new A.Text(pInfo.Title))))), new C.Overlay { Val = false }),
                new C.AutoTitleDeleted { Val = false },
                lArea);
            // as the interop writer: no legend for pies and 100% stacked lines
            if (!lPie && pInfo.Type != ChartTypes.xlLineStacked100)
                lChart.Append(new C.Legend(new C.LegendPosition { Val = C.LegendPositionValues.Right }, new C.Overlay { Val = false }));
            lChart.Append(new C.PlotVisibleOnly { Val = true });
            return new C.ChartSpace(lChart);
        }
    }
}
