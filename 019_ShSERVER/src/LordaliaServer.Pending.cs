using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using BelraBex;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace ShSERVER
{
    /// <summary>
    /// Operations of the contract that no server code does yet (no BelraBex method for the job, or a type the
    /// contract names that no server part defines): the call fails with a fault that names the operation.
    /// </summary>
    public partial class LordaliaServer
    {
        public int UploadImageToCRS(int p1, int p2, int p3, int p4, SdlConstants.ImageSendType p5, byte[] p6)
        {
            throw NotOnServer("UploadImageToCRS");
        }

        public bool PrintPosCashUp(SdhTerminal p1, List<string> p2)
        {
            throw NotOnServer("PrintPosCashUp");
        }

        public decimal GetProductPriceWeb(int p1, int p2)
        {
            throw NotOnServer("GetProductPriceWeb");
        }

        public bool SendGOANotification(ref string p1, LANREVO.GuestOnlineAccount.GuestsStruct p2, bool p3, int p4, bool p5)
        {
            throw NotOnServer("SendGOANotification");
        }

        public void AddImagesMap(SdlImageMap p1)
        {
            throw NotOnServer("AddImagesMap");
        }

        public void AddInvoiceTransactions(ref SdhInvoice p1, List<int> p2)
        {
            throw NotOnServer("AddInvoiceTransactions");
        }

        public bool DataBaseBackup(out string p1, out string p2, int p3)
        {
            throw NotOnServer("DataBaseBackup");
        }

        public string GetExportedTaxInvoiceNumber(int p1, int p2)
        {
            throw NotOnServer("GetExportedTaxInvoiceNumber");
        }

        public SdlImage GetImage(string p1, int p2, int p3)
        {
            throw NotOnServer("GetImage");
        }

        public byte[] GetManageByDepartmentReportDayEnd(int p1, int p2, bool p3)
        {
            throw NotOnServer("GetManageByDepartmentReportDayEnd");
        }

        public bool PostToPastel(int p1)
        {
            throw NotOnServer("PostToPastel");
        }

        public void SaveUserTimeAndAttendance(TimeAndAttendance p1)
        {
            throw NotOnServer("SaveUserTimeAndAttendance");
        }

        public bool SaveUserTimeAndAttendance(TimeAndAttendance p1, bool p2)
        {
            throw NotOnServer("SaveUserTimeAndAttendance");
        }

        public void CancelChannelReservation(ref string p1, CancelChannelRes p2)
        {
            throw NotOnServer("CancelChannelReservation");
        }

        public void DeleteAllWebsiteRates(int p1)
        {
            throw NotOnServer("DeleteAllWebsiteRates");
        }

        public void FixTransactionTax(ref List<SdhTransaction> p1, int p2)
        {
            throw NotOnServer("FixTransactionTax");
        }

        public byte[] GenerateManageByDepartmentReport(DateTime p1, DateTime p2, bool p3)
        {
            throw NotOnServer("GenerateManageByDepartmentReport");
        }

        public byte[] GenerateProductMovementAnalysisReport(int p1, int p2, int p3, int p4, int p5)
        {
            throw NotOnServer("GenerateProductMovementAnalysisReport");
        }

        public List<AirbnbCancelReason> GetAirbnbCancelReasons(int p1, int p2, string p3)
        {
            throw NotOnServer("GetAirbnbCancelReasons");
        }

        public LANREVO.SdlProduct[] GetAllProducts()
        {
            throw NotOnServer("GetAllProducts");
        }

        public List<FileInfo> GetBackups(int p1)
        {
            throw NotOnServer("GetBackups");
        }

        public TimeAndAttendance GetClockInOutPerUser(int p1)
        {
            throw NotOnServer("GetClockInOutPerUser");
        }

        public bool GetCommissionDeducted(int p1, int p2)
        {
            throw NotOnServer("GetCommissionDeducted");
        }

        public double GetCommissionPercentage(int p1, int p2)
        {
            throw NotOnServer("GetCommissionPercentage");
        }

        public string GetDebtorAllocationsSQL(bool p1, string p2, string p3, string p4)
        {
            throw NotOnServer("GetDebtorAllocationsSQL");
        }

        public GOSWebLinkData GetGOSWebLinkData(int p1, int p2, bool p3)
        {
            throw NotOnServer("GetGOSWebLinkData");
        }

        public string GetPaymentResponsibilityName(int p1)
        {
            throw NotOnServer("GetPaymentResponsibilityName");
        }

        public List<ReportInfo> GetReportsList(bool p1)
        {
            throw NotOnServer("GetReportsList");
        }

        public List<SdhTransaction> GetTransactionTax()
        {
            throw NotOnServer("GetTransactionTax");
        }

        public List<WebRoomType> GetWebRoomTypes(int p1, int p2)
        {
            throw NotOnServer("GetWebRoomTypes");
        }

        public List<ComboStruct> GetZapperCurrencies()
        {
            throw NotOnServer("GetZapperCurrencies");
        }

        public bool IsLordaliaBpayClient(int p1)
        {
            throw NotOnServer("IsLordaliaBpayClient");
        }

        public List<SdhBudget> LoadAllBudgets()
        {
            throw NotOnServer("LoadAllBudgets");
        }

        public List<TimeAndAttendance> LoadAllClockedInUsers(DateTime p1, DateTime p2)
        {
            throw NotOnServer("LoadAllClockedInUsers");
        }

        public List<SdhHTMLDoc> LoadHTMLDocs(bool p1)
        {
            throw NotOnServer("LoadHTMLDocs");
        }

        public void PosPrintTransDetailDocket(List<SdhTransaction> p1, SdhTerminal p2, string p3, bool p4, string p5, string p6, int p7, long p8, bool p9, int p10, int p11)
        {
            throw NotOnServer("PosPrintTransDetailDocket");
        }

        public string RestoreDatabase(out bool p1, string p2, bool p3)
        {
            throw NotOnServer("RestoreDatabase");
        }

        public bool TransferTransactionToPOS(List<int> p1, int p2, int p3)
        {
            throw NotOnServer("TransferTransactionToPOS");
        }

        public bool UpdateGLMapping(out string p1, int p2)
        {
            throw NotOnServer("UpdateGLMapping");
        }

        public LANREVO.SdlProduct UpdateProduct(LANREVO.SdlProduct p1)
        {
            throw NotOnServer("UpdateProduct");
        }

        public bool UploadRoomTypeInfo(out string p1, WebRoomType p2, int p3)
        {
            throw NotOnServer("UploadRoomTypeInfo");
        }
    }
}
