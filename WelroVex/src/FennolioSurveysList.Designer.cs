using JalvaVel;
using System;

namespace WelroVex
{
    partial class FennolioSurveysList : FormTemplate
    {
        private System.Windows.Forms.Button buttonClose;
        private FennolioSurveys FennolioSurveys;
        private System.Windows.Forms.GroupBox groupBoxPropertyScores;
        private System.Windows.Forms.Label labelValueScore;
        private System.Windows.Forms.Label labelLocationScore;
        private System.Windows.Forms.Label labelComfortScore;
        private System.Windows.Forms.Label labelCleanScore;
        private System.Windows.Forms.Label labelReviewScore;
        private System.Windows.Forms.GroupBox groupBoxFilter;
        private System.Windows.Forms.Button buttonFilter;
        private System.Windows.Forms.Label labelFilterTo;
        private System.Windows.Forms.Label labelFilterFrom;
        private System.Windows.Forms.DateTimePicker dateTimePickerFilterTo;
        private System.Windows.Forms.DateTimePicker dateTimePickerFilterFrom;
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioSurveysList));
            this.buttonClose = new System.Windows.Forms.Button();
            this.FennolioSurveys = new WelroVex.FennolioSurveys();
            this.groupBoxPropertyScores = new System.Windows.Forms.GroupBox();
            this.labelValueScore = new System.Windows.Forms.Label();
            this.labelLocationScore = new System.Windows.Forms.Label();
            this.labelComfortScore = new System.Windows.Forms.Label();
            this.labelCleanScore = new System.Windows.Forms.Label();
            this.labelReviewScore = new System.Windows.Forms.Label();
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.dateTimePickerFilterFrom = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerFilterTo = new System.Windows.Forms.DateTimePicker();
            this.labelFilterFrom = new System.Windows.Forms.Label();
            this.labelFilterTo = new System.Windows.Forms.Label();
            this.buttonFilter = new System.Windows.Forms.Button();
            this.groupBoxPropertyScores.SuspendLayout();
            this.groupBoxFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FennolioSurveys
            // 
            resources.ApplyResources(this.FennolioSurveys, "FennolioSurveys");
            this.FennolioSurveys.Name = "FennolioSurveys";
            // 
            // groupBoxPropertyScores
            // 
            this.groupBoxPropertyScores.Controls.Add(this.labelValueScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelLocationScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelComfortScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelCleanScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelReviewScore);
            resources.ApplyResources(this.groupBoxPropertyScores, "groupBoxPropertyScores");
            this.groupBoxPropertyScores.Name = "groupBoxPropertyScores";
            this.groupBoxPropertyScores.TabStop = false;
            // 
            // labelValueScore
            // 
            resources.ApplyResources(this.labelValueScore, "labelValueScore");
            this.labelValueScore.Name = "labelValueScore";
            // 
            // labelLocationScore
            // 
            resources.ApplyResources(this.labelLocationScore, "labelLocationScore");
            this.labelLocationScore.Name = "labelLocationScore";
            // 
            // labelComfortScore
            // 
            resources.ApplyResources(this.labelComfortScore, "labelComfortScore");
            this.labelComfortScore.Name = "labelComfortScore";
            // 
            // labelCleanScore
            // 
            resources.ApplyResources(this.labelCleanScore, "labelCleanScore");
            this.labelCleanScore.Name = "labelCleanScore";
            // 
            // labelReviewScore
            // 
            resources.ApplyResources(this.labelReviewScore, "labelReviewScore");
            this.labelReviewScore.Name = "labelReviewScore";
            // 
            // groupBoxFilter
            // 
            this.groupBoxFilter.Controls.Add(this.buttonFilter);
            this.groupBoxFilter.Controls.Add(this.labelFilterTo);
            this.groupBoxFilter.Controls.Add(this.labelFilterFrom);
            this.groupBoxFilter.Controls.Add(this.dateTimePickerFilterTo);
            this.groupBoxFilter.Controls.Add(this.dateTimePickerFilterFrom);
            resources.ApplyResources(this.groupBoxFilter, "groupBoxFilter");
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.TabStop = false;
            // 
            // dateTimePickerFilterFrom
            // 
            resources.ApplyResources(this.dateTimePickerFilterFrom, "dateTimePickerFilterFrom");
            this.dateTimePickerFilterFrom.Name = "dateTimePickerFilterFrom";
            this.dateTimePickerFilterFrom.ValueChanged += new System.EventHandler(this.dateTimePickerFilterFrom_ValueChanged);
            // 
            // dateTimePickerFilterTo
            // 
            resources.ApplyResources(this.dateTimePickerFilterTo, "dateTimePickerFilterTo");
            this.dateTimePickerFilterTo.Name = "dateTimePickerFilterTo";
            this.dateTimePickerFilterTo.ValueChanged += new System.EventHandler(this.dateTimePickerFilterTo_ValueChanged);
            // 
            // labelFilterFrom
            // 
            resources.ApplyResources(this.labelFilterFrom, "labelFilterFrom");
            this.labelFilterFrom.Name = "labelFilterFrom";
            // 
            // labelFilterTo
            // 
            resources.ApplyResources(this.labelFilterTo, "labelFilterTo");
            this.labelFilterTo.Name = "labelFilterTo";
            // 
            // buttonFilter
            // 
            resources.ApplyResources(this.buttonFilter, "buttonFilter");
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.UseVisualStyleBackColor = true;
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            // 
            // FennolioSurveysList
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxFilter);
            this.Controls.Add(this.groupBoxPropertyScores);
            this.Controls.Add(this.FennolioSurveys);
            this.Controls.Add(this.buttonClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioSurveysList";
            this.Load += new System.EventHandler(this.FennolioSurveysList_Load);
            this.groupBoxPropertyScores.ResumeLayout(false);
            this.groupBoxPropertyScores.PerformLayout();
            this.groupBoxFilter.ResumeLayout(false);
            this.groupBoxFilter.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
