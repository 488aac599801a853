using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Collections.Generic;
namespace JalvaVel.LordaliaWCF
{
    public partial class Structs : IExtensibleDataObject
    {
        public partial struct mPayments : IExtensibleDataObject
        {
            
            [DataMemberAttribute()]
            public int LinkID
            {
                get
                {
                    return this.LinkIDField;
                }
                set
                {
                    this.LinkIDField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.mUnallocPay", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct mUnallocPay : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private decimal AmountField;
            
            [OptionalField()]
            private System.DateTime DateCreatedField;
            
            [OptionalField()]
            private string DescField;
            
            [OptionalField()]
            private int PayTypeIDField;
            
            [OptionalField()]
            private int TranIDField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal Amount
            {
                get
                {
                    return this.AmountField;
                }
                set
                {
                    this.AmountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime DateCreated
            {
                get
                {
                    return this.DateCreatedField;
                }
                set
                {
                    this.DateCreatedField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Desc
            {
                get
                {
                    return this.DescField;
                }
                set
                {
                    this.DescField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int PayTypeID
            {
                get
                {
                    return this.PayTypeIDField;
                }
                set
                {
                    this.PayTypeIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int TranID
            {
                get
                {
                    return this.TranIDField;
                }
                set
                {
                    this.TranIDField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.PreviousBedNightDetails", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct PreviousBedNightDetails : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private int BedNightsField;
            
            [OptionalField()]
            private int YearField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int BedNights
            {
                get
                {
                    return this.BedNightsField;
                }
                set
                {
                    this.BedNightsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int Year
            {
                get
                {
                    return this.YearField;
                }
                set
                {
                    this.YearField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.ReportDetails", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct ReportDetails : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private int BedNightsField;
            
            [OptionalField()]
            private string DescriptionField;
            
            [OptionalField()]
            private decimal NetAmountField;
            
            [OptionalField()]
            private List<PreviousBedNightDetails> PreviousYearsBedNightsField;
            
            [OptionalField()]
            private int ProductIDField;
            
            [OptionalField()]
            private int ReservationIDField;
            
            [OptionalField()]
            private int RoomNightsField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int BedNights
            {
                get
                {
                    return this.BedNightsField;
                }
                set
                {
                    this.BedNightsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Description
            {
                get
                {
                    return this.DescriptionField;
                }
                set
                {
                    this.DescriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal NetAmount
            {
                get
                {
                    return this.NetAmountField;
                }
                set
                {
                    this.NetAmountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public List<PreviousBedNightDetails> PreviousYearsBedNights
            {
                get
                {
                    return this.PreviousYearsBedNightsField;
                }
                set
                {
                    this.PreviousYearsBedNightsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ProductID
            {
                get
                {
                    return this.ProductIDField;
                }
                set
                {
                    this.ProductIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ReservationID
            {
                get
                {
                    return this.ReservationIDField;
                }
                set
                {
                    this.ReservationIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int RoomNights
            {
                get
                {
                    return this.RoomNightsField;
                }
                set
                {
                    this.RoomNightsField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.reportRow", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct reportRow : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private decimal GPField;
            
            [OptionalField()]
            private string accountField;
            
            [OptionalField()]
            private int accountIDField;
            
            [OptionalField()]
            private System.DateTime arriveField;
            
            [OptionalField()]
            private decimal canFeeField;
            
            [OptionalField()]
            private System.DateTime departField;
            
            [OptionalField()]
            private string descriptionField;
            
            [OptionalField()]
            private decimal expensesField;
            
            [OptionalField()]
            private string guestField;
            
            [OptionalField()]
            private decimal leviesField;
            
            [OptionalField()]
            private int reservationIDField;
            
            [OptionalField()]
            private decimal salesField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal GP
            {
                get
                {
                    return this.GPField;
                }
                set
                {
                    this.GPField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string account
            {
                get
                {
                    return this.accountField;
                }
                set
                {
                    this.accountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int accountID
            {
                get
                {
                    return this.accountIDField;
                }
                set
                {
                    this.accountIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime arrive
            {
                get
                {
                    return this.arriveField;
                }
                set
                {
                    this.arriveField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal canFee
            {
                get
                {
                    return this.canFeeField;
                }
                set
                {
                    this.canFeeField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime depart
            {
                get
                {
                    return this.departField;
                }
                set
                {
                    this.departField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string description
            {
                get
                {
                    return this.descriptionField;
                }
                set
                {
                    this.descriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal expenses
            {
                get
                {
                    return this.expensesField;
                }
                set
                {
                    this.expensesField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string guest
            {
                get
                {
                    return this.guestField;
                }
                set
                {
                    this.guestField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal levies
            {
                get
                {
                    return this.leviesField;
                }
                set
                {
                    this.leviesField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int reservationID
            {
                get
                {
                    return this.reservationIDField;
                }
                set
                {
                    this.reservationIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal sales
            {
                get
                {
                    return this.salesField;
                }
                set
                {
                    this.salesField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.ReserInfo", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct ReserInfo : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private int AdultsField;
            
            [OptionalField()]
            private int AgentIDField;
            
            [OptionalField()]
            private bool ChargeMasterField;
            
            [OptionalField()]
            private short Child1Field;
            
            [OptionalField()]
            private short Child2Field;
            
            [OptionalField()]
            private short Child3Field;
            
            [OptionalField()]
            private int ConfResIDField;
            
            [OptionalField()]
            private int CustomRateIDField;
            
            [OptionalField()]
            private System.DateTime DateArrivalField;
            
            [OptionalField()]
            private System.DateTime DateDepartureField;
            
            [OptionalField()]
            private bool Is24HoursField;
            
            [OptionalField()]
            private bool IsConfRoomField;
            
            [OptionalField()]
            private bool IsConferenceField;
            
            [OptionalField()]
            private bool IsTempStorageField;
            
            [OptionalField()]
            private int ProductIDField;
            
            [OptionalField()]
            private int RateNameIDField;
            
            [OptionalField()]
            private int ReservationIDField;
            
            [OptionalField()]
            private List<ReservationRates> ReservationRatesField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int Adults
            {
                get
                {
                    return this.AdultsField;
                }
                set
                {
                    this.AdultsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int AgentID
            {
                get
                {
                    return this.AgentIDField;
                }
                set
                {
                    this.AgentIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool ChargeMaster
            {
                get
                {
                    return this.ChargeMasterField;
                }
                set
                {
                    this.ChargeMasterField = value;
                }
            }
            
            [DataMemberAttribute()]
            public short Child1
            {
                get
                {
                    return this.Child1Field;
                }
                set
                {
                    this.Child1Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public short Child2
            {
                get
                {
                    return this.Child2Field;
                }
                set
                {
                    this.Child2Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public short Child3
            {
                get
                {
                    return this.Child3Field;
                }
                set
                {
                    this.Child3Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ConfResID
            {
                get
                {
                    return this.ConfResIDField;
                }
                set
                {
                    this.ConfResIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int CustomRateID
            {
                get
                {
                    return this.CustomRateIDField;
                }
                set
                {
                    this.CustomRateIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime DateArrival
            {
                get
                {
                    return this.DateArrivalField;
                }
                set
                {
                    this.DateArrivalField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime DateDeparture
            {
                get
                {
                    return this.DateDepartureField;
                }
                set
                {
                    this.DateDepartureField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool Is24Hours
            {
                get
                {
                    return this.Is24HoursField;
                }
                set
                {
                    this.Is24HoursField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool IsConfRoom
            {
                get
                {
                    return this.IsConfRoomField;
                }
                set
                {
                    this.IsConfRoomField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool IsConference
            {
                get
                {
                    return this.IsConferenceField;
                }
                set
                {
                    this.IsConferenceField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool IsTempStorage
            {
                get
                {
                    return this.IsTempStorageField;
                }
                set
                {
                    this.IsTempStorageField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ProductID
            {
                get
                {
                    return this.ProductIDField;
                }
                set
                {
                    this.ProductIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int RateNameID
            {
                get
                {
                    return this.RateNameIDField;
                }
                set
                {
                    this.RateNameIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ReservationID
            {
                get
                {
                    return this.ReservationIDField;
                }
                set
                {
                    this.ReservationIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public List<ReservationRates> ReservationRates
            {
                get
                {
                    return this.ReservationRatesField;
                }
                set
                {
                    this.ReservationRatesField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.Reservations", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct Reservations : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private decimal mAmountField;
            
            [OptionalField()]
            private System.DateTime mArrivalField;
            
            [OptionalField()]
            private System.DateTime mDepartureField;
            
            [OptionalField()]
            private string mGuestNameField;
            
            [OptionalField()]
            private string mProductDetailsField;
            
            [OptionalField()]
            private int mReservationIDField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal mAmount
            {
                get
                {
                    return this.mAmountField;
                }
                set
                {
                    this.mAmountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime mArrival
            {
                get
                {
                    return this.mArrivalField;
                }
                set
                {
                    this.mArrivalField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime mDeparture
            {
                get
                {
                    return this.mDepartureField;
                }
                set
                {
                    this.mDepartureField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mGuestName
            {
                get
                {
                    return this.mGuestNameField;
                }
                set
                {
                    this.mGuestNameField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mProductDetails
            {
                get
                {
                    return this.mProductDetailsField;
                }
                set
                {
                    this.mProductDetailsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mReservationID
            {
                get
                {
                    return this.mReservationIDField;
                }
                set
                {
                    this.mReservationIDField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.ResTrans", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct ResTrans : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private decimal mAmountField;
            
            [OptionalField()]
            private System.DateTime mDateField;
            
            [OptionalField()]
            private string mDescriptionField;
            
            [OptionalField()]
            private string mResDetailsField;
            
            [OptionalField()]
            private int mResStatusIDField;
            
            [OptionalField()]
            private int mReservationIDField;
            
            [OptionalField()]
            private int mTransactionIDField;
            
            [OptionalField()]
            private Enums.TransType mTypeField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal mAmount
            {
                get
                {
                    return this.mAmountField;
                }
                set
                {
                    this.mAmountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime mDate
            {
                get
                {
                    return this.mDateField;
                }
                set
                {
                    this.mDateField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mDescription
            {
                get
                {
                    return this.mDescriptionField;
                }
                set
                {
                    this.mDescriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mResDetails
            {
                get
                {
                    return this.mResDetailsField;
                }
                set
                {
                    this.mResDetailsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mResStatusID
            {
                get
                {
                    return this.mResStatusIDField;
                }
                set
                {
                    this.mResStatusIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mReservationID
            {
                get
                {
                    return this.mReservationIDField;
                }
                set
                {
                    this.mReservationIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mTransactionID
            {
                get
                {
                    return this.mTransactionIDField;
                }
                set
                {
                    this.mTransactionIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public Enums.TransType mType
            {
                get
                {
                    return this.mTypeField;
                }
                set
                {
                    this.mTypeField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.GarletorOneRefresh", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct GarletorOneRefresh : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private int refreshIDField;
            
            [OptionalField()]
            private System.DateTime refreshStampField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int refreshID
            {
                get
                {
                    return this.refreshIDField;
                }
                set
                {
                    this.refreshIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime refreshStamp
            {
                get
                {
                    return this.refreshStampField;
                }
                set
                {
                    this.refreshStampField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.GarletorRevenueStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct GarletorRevenueStruct : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private List<decimal> ConfirmedAmountsField;
            
            [OptionalField()]
            private decimal ConfirmedTotalField;
            
            [OptionalField()]
            private List<decimal> ProvisionalAmountsField;
            
            [OptionalField()]
            private decimal ProvisionalTotalField;
            
            [OptionalField()]
            private System.DateTime RevenueDateField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public List<decimal> ConfirmedAmounts
            {
                get
                {
                    return this.ConfirmedAmountsField;
                }
                set
                {
                    this.ConfirmedAmountsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal ConfirmedTotal
            {
                get
                {
                    return this.ConfirmedTotalField;
                }
                set
                {
                    this.ConfirmedTotalField = value;
                }
            }
            
            [DataMemberAttribute()]
            public List<decimal> ProvisionalAmounts
            {
                get
                {
                    return this.ProvisionalAmountsField;
                }
                set
                {
                    this.ProvisionalAmountsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal ProvisionalTotal
            {
                get
                {
                    return this.ProvisionalTotalField;
                }
                set
                {
                    this.ProvisionalTotalField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime RevenueDate
            {
                get
                {
                    return this.RevenueDateField;
                }
                set
                {
                    this.RevenueDateField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.SupportContact", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct SupportContact : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private string mNameField;
            
            [OptionalField()]
            private string mTelNumberField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mName
            {
                get
                {
                    return this.mNameField;
                }
                set
                {
                    this.mNameField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mTelNumber
            {
                get
                {
                    return this.mTelNumberField;
                }
                set
                {
                    this.mTelNumberField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.TimerSpeedStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct TimerSpeedStruct : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private string mDescriptionField;
            
            [OptionalField()]
            private int mIntervalField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mDescription
            {
                get
                {
                    return this.mDescriptionField;
                }
                set
                {
                    this.mDescriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mInterval
            {
                get
                {
                    return this.mIntervalField;
                }
                set
                {
                    this.mIntervalField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.toStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct toStruct : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private int mAccountIDField;
            
            [OptionalField()]
            private string mNameField;
            
            [OptionalField()]
            private int mReservationIDField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mAccountID
            {
                get
                {
                    return this.mAccountIDField;
                }
                set
                {
                    this.mAccountIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mName
            {
                get
                {
                    return this.mNameField;
                }
                set
                {
                    this.mNameField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mReservationID
            {
                get
                {
                    return this.mReservationIDField;
                }
                set
                {
                    this.mReservationIDField = value;
                }
            }
        }
        
        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [Serializable]
        [DebuggerStepThrough]
        [DataContract(Name = "Structs.UnallocatedPayment", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct UnallocatedPayment : IExtensibleDataObject
        {
            
            [NonSerialized()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private decimal mAmountField;
            
            [OptionalField()]
            private string mCommentsField;
            
            [OptionalField()]
            private System.DateTime mDateCreatedField;
            
            [OptionalField()]
            private bool mIsPaymentField;
            
            [OptionalField()]
            private int mTransactionIDField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal mAmount
            {
                get
                {
                    return this.mAmountField;
                }
                set
                {
                    this.mAmountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mComments
            {
                get
                {
                    return this.mCommentsField;
                }
                set
                {
                    this.mCommentsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime mDateCreated
            {
                get
                {
                    return this.mDateCreatedField;
                }
                set
                {
                    this.mDateCreatedField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool mIsPayment
            {
                get
                {
                    return this.mIsPaymentField;
                }
                set
                {
                    this.mIsPaymentField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mTransactionID
            {
                get
                {
                    return this.mTransactionIDField;
                }
                set
                {
                    this.mTransactionIDField = value;
                }
            }
        }
    }
}
