// The parts of the PMS2WEB SOAP client proxy that its generated code names but the first commit lacks:
// the *CompletedEventHandler delegates and *CompletedEventArgs classes, in the shape wsdl.exe gives them.
namespace BelraBex.PMS2WEB {

    /// <summary>
    /// Handler type for the DeactivateBDCRooms completion. It receives the base
    /// AsyncCompletedEventArgs, so the handler learns only whether the call failed (Error), whether
    /// it was cancelled (Cancelled) and which UserState it was started with. It gets no result
    /// values.
    /// </summary>
    public delegate void DeactivateBDCRoomsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// DeactivateBDCRooms1 has its own delegate type with the same signature. One method can be
    /// attached to either type, but the two delegate types do not convert to each other.
    /// </summary>
    public delegate void DeactivateBDCRooms1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadRoomTypeInfoFromChannel completions carry no results. A handler can only treat Error
    /// being null and Cancelled being false as the sign that the call went through.
    /// </summary>
    public delegate void UploadRoomTypeInfoFromChannelCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Twin of the handler above for UploadRoomTypeInfoFromChannel1, again with no typed results to
    /// read.
    /// </summary>
    public delegate void UploadRoomTypeInfoFromChannel1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// With base args a handler must inspect Error itself. Unlike the typed args classes further
    /// down, nothing here throws when a call has failed.
    /// </summary>
    public delegate void UploadProductInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UserState is the object passed when an UploadRateInfo call was started, and it lets one
    /// handler tell several outstanding UploadRateInfo calls apart.
    /// </summary>
    public delegate void UploadRateInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadRateName completions carry only Error, Cancelled and UserState, which together are the
    /// whole outcome of the call.
    /// </summary>
    public delegate void UploadRateNameCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadRateInfo1 gets a delegate type of its own, although its signature matches the
    /// UploadRateInfo handler exactly.
    /// </summary>
    public delegate void UploadRateInfo1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// This rate-info upload handler and the New and 1 variants that follow each get a separate
    /// type with the same base-args signature, so each variant's event can only take its own type.
    /// </summary>
    public delegate void UploadBookingComRateInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadBookingComRateInfoNewCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadBookingComRateInfo1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Handler for UploadChannelRateInfo completions. Cancelled being true marks a call that was
    /// cancelled, which a handler should keep apart from a call that failed with an Error.
    /// </summary>
    public delegate void UploadChannelRateInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Handler for UploadReservationInfo. Because delegates are multicast, every method attached to
    /// one event runs for the same completion, and each one receives the same args object.
    /// </summary>
    public delegate void UploadReservationInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadContactInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// DownloadReservationInfo completes with base args, so its handler receives no downloaded
    /// values through these args, only the outcome fields.
    /// </summary>
    public delegate void DownloadReservationInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// For DeleteVenueInfo completions, success can only be judged from Error being null and
    /// Cancelled being false.
    /// </summary>
    public delegate void DeleteVenueInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// DeleteAllReservations completions carry only the base outcome, so there is no count or flag
    /// to inspect.
    /// </summary>
    public delegate void DeleteAllReservationsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// ResetAvailability and ResetAvailabilityNew below each have a separate handler type with
    /// identical signatures, so a handler written for one event must be wrapped in the other type
    /// to attach it to the other event.
    /// </summary>
    public delegate void ResetAvailabilityCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ResetAvailabilityNewCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// ResendAvailability completions carry no typed results, only Error, Cancelled and UserState.
    /// </summary>
    public delegate void ResendAvailabilityCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// DownloadRooms, DownloadRoomTypes and DownloadChannelRoomTypes all complete with base args,
    /// so their handlers read no room data from the args.
    /// </summary>
    public delegate void DownloadRoomsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DownloadRoomTypesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DownloadChannelRoomTypesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// From here on most handlers take a typed args class. DownloadTransactions passes
    /// DownloadTransactionsCompletedEventArgs, whose properties give access to the response values.
    /// </summary>
    public delegate void DownloadTransactionsCompletedEventHandler(object sender, DownloadTransactionsCompletedEventArgs e);

    public partial class DownloadTransactionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Response values in the order the service returned them. Element 0 is the return value,
        /// read by Result, and element 1 is the out value, read by dataBuffer.
        /// </summary>
        private object[] results;

        /// <summary>
        /// exception, cancelled and userState go to the AsyncCompletedEventArgs base, which exposes
        /// them as Error, Cancelled and UserState. The constructor is internal, so only code in
        /// this assembly can create these args.
        /// </summary>
        internal DownloadTransactionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            // The array reference is kept as given and not copied, so the properties read whatever
            // the array holds at the moment they are called.
            this.results = results;
        }
        /// <summary>
        /// RaiseExceptionIfNecessary runs first. It throws TargetInvocationException wrapping Error
        /// when the call failed, and InvalidOperationException when the call was cancelled, so
        /// results is read only after a success. Element 0 is then unboxed, which needs it to be a
        /// boxed bool.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// Every getter repeats the check, so reading dataBuffer on a failed call throws again on
        /// each access. Example: with results { true, (byte)5 }, Result gives true and dataBuffer
        /// gives 5.
        /// </summary>
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// DownloadContactInfo uses the same two-value layout as DownloadTransactions: the flag at
    /// index 0 and dataBuffer at index 1.
    /// </summary>
    public delegate void DownloadContactInfoCompletedEventHandler(object sender, DownloadContactInfoCompletedEventArgs e);

    public partial class DownloadContactInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The base class keeps userState untouched, so a handler gets back the object it passed
        /// when it started the DownloadContactInfo call.
        /// </summary>
        internal DownloadContactInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// This is an unboxing cast, so element 1 must hold a boxed byte. A null element throws
        /// NullReferenceException rather than giving 0.
        /// </summary>
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// Handler for DownloadBilkerImages completions. The args class below exposes Result and
    /// dataBuffer.
    /// </summary>
    public delegate void DownloadBilkerImagesCompletedEventHandler(object sender, DownloadBilkerImagesCompletedEventArgs e);

    public partial class DownloadBilkerImagesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadBilkerImagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Result throws before it reads anything if the DownloadBilkerImages call failed or was
        /// cancelled. A handler that reads Result without checking Error first receives the failure
        /// as an exception.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// SearchBilkers completes with the flag-plus-buffer layout. A handler should check Error and
    /// Cancelled before reading, or catch the exception the getters raise.
    /// </summary>
    public delegate void SearchBilkersCompletedEventHandler(object sender, SearchBilkersCompletedEventArgs e);

    public partial class SearchBilkersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SearchBilkersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Result false is an ordinary answer and does not throw. Only Error being set or Cancelled
        /// being true makes this getter throw.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// DownloadBilkerInfo and DownloadBilkerInfo2 have separate args types with identical members,
    /// so code that handles both has to be written once per type.
    /// </summary>
    public delegate void DownloadBilkerInfoCompletedEventHandler(object sender, DownloadBilkerInfoCompletedEventArgs e);

    public partial class DownloadBilkerInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadBilkerInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Example: a completion built with results { false, (byte)0 } and no error gives Result
        /// false without throwing. The throw happens only when Error is set or Cancelled is true.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void DownloadBilkerInfo2CompletedEventHandler(object sender, DownloadBilkerInfo2CompletedEventArgs e);

    public partial class DownloadBilkerInfo2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// As in every typed args class here, the base constructor records exception, cancelled and
        /// userState before results is stored.
        /// </summary>
        internal DownloadBilkerInfo2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// UploadBilkerInfo reports only a flag, and its args hold no out values.
    /// </summary>
    public delegate void UploadBilkerInfoCompletedEventHandler(object sender, UploadBilkerInfoCompletedEventArgs e);

    public partial class UploadBilkerInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadBilkerInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Only index 0 is read, so results needs at least one element, or this getter throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// UploadBilkerInfo1 differs from UploadBilkerInfo by also returning bilkerID.
    /// </summary>
    public delegate void UploadBilkerInfo1CompletedEventHandler(object sender, UploadBilkerInfo1CompletedEventArgs e);

    public partial class UploadBilkerInfo1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadBilkerInfo1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// Unboxes element 1 as int, so for results { true, 42 } bilkerID is 42. A boxed long or
        /// short at that index would throw InvalidCastException, because unboxing needs the exact
        /// type.
        /// </summary>
        public int bilkerID { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[1])); } }
    }

    /// <summary>
    /// DownloadReservations completions give a flag plus dataBuffer, and both are read through the
    /// failure check.
    /// </summary>
    public delegate void DownloadReservationsCompletedEventHandler(object sender, DownloadReservationsCompletedEventArgs e);

    public partial class DownloadReservationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadReservationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// A cancelled DownloadReservations call throws InvalidOperationException here, so check
        /// Cancelled first when calls can be cancelled.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// SetWebUpdated, SetWebUpdated1 and SetWebUpdated2 each return just a bool and share one
    /// layout, but their args types are distinct and can't be used in each other's place.
    /// </summary>
    public delegate void SetWebUpdatedCompletedEventHandler(object sender, SetWebUpdatedCompletedEventArgs e);

    public partial class SetWebUpdatedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SetWebUpdatedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Result is the service's bool return at index 0. When the call failed, the getter raises
        /// an exception instead of returning it.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void SetWebUpdated1CompletedEventHandler(object sender, SetWebUpdated1CompletedEventArgs e);

    public partial class SetWebUpdated1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Only this assembly can build these args, because the constructor is internal.
        /// </summary>
        internal SetWebUpdated1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void SetWebUpdated2CompletedEventHandler(object sender, SetWebUpdated2CompletedEventArgs e);

    public partial class SetWebUpdated2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SetWebUpdated2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// The third SetWebUpdated variant reads the same index 0 as the other two.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// ResetWebUpdated completions carry only Result, a single bool.
    /// </summary>
    public delegate void ResetWebUpdatedCompletedEventHandler(object sender, ResetWebUpdatedCompletedEventArgs e);

    public partial class ResetWebUpdatedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ResetWebUpdatedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// DeleteVenueRooms has Result at index 0 as its only value. This sets it apart from
    /// DeleteVenueRoom further down, whose handler gets no result at all.
    /// </summary>
    public delegate void DeleteVenueRoomsCompletedEventHandler(object sender, DeleteVenueRoomsCompletedEventArgs e);

    public partial class DeleteVenueRoomsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteVenueRoomsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// DeleteVenueProducts completions use the same single-flag shape.
    /// </summary>
    public delegate void DeleteVenueProductsCompletedEventHandler(object sender, DeleteVenueProductsCompletedEventArgs e);

    public partial class DeleteVenueProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteVenueProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// UploadImageInfo and UploadImageInfoNew both report only a bool, each through its own args
    /// type.
    /// </summary>
    public delegate void UploadImageInfoCompletedEventHandler(object sender, UploadImageInfoCompletedEventArgs e);

    public partial class UploadImageInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadImageInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UploadImageInfoNewCompletedEventHandler(object sender, UploadImageInfoNewCompletedEventArgs e);

    public partial class UploadImageInfoNewCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadImageInfoNewCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Reading Result inside the handler of a cancelled UploadImageInfoNew call throws
        /// InvalidOperationException, so check Cancelled first when cancellation is possible.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// From DeleteImageInfo through DeleteVenueRoom, the handlers take base args only and have no
    /// Result to read.
    /// </summary>
    public delegate void DeleteImageInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadGalleryImageInfo completions report the outcome through Error and Cancelled alone.
    /// </summary>
    public delegate void UploadGalleryImageInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadGalleryImageInfo1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadGalleryImageInfoNew gets a separate type from UploadGalleryImageInfo and
    /// UploadGalleryImageInfo1, though all three share one signature.
    /// </summary>
    public delegate void UploadGalleryImageInfoNewCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadGalleryImages and UploadGalleryImagesToChannel complete with outcome fields only.
    /// </summary>
    public delegate void UploadGalleryImagesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadGalleryImagesToChannelCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadRoomTypeImages completions are base args, so a handler sees no per-image result.
    /// </summary>
    public delegate void UploadRoomTypeImagesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// GetGalleryImages and GetGalleryImage complete with base args, so their handlers get no image
    /// data from these args.
    /// </summary>
    public delegate void GetGalleryImagesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetGalleryImageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// DeleteGalleryImageInfo and DeleteGalleryImageInfos have separate handler types of the same
    /// shape.
    /// </summary>
    public delegate void DeleteGalleryImageInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteGalleryImageInfosCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Handler for DeleteVenueRoom. Unlike DeleteVenueRoomType and DeleteVenueRooms, it gets no
    /// Result flag.
    /// </summary>
    public delegate void DeleteVenueRoomCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// GetBDCOpportunities returns a flag and dataBuffer through the typed args below.
    /// </summary>
    public delegate void GetBDCOpportunitiesCompletedEventHandler(object sender, GetBDCOpportunitiesCompletedEventArgs e);

    public partial class GetBDCOpportunitiesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetBDCOpportunitiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// dataBuffer sits at index 1, right after the return value at index 0.
        /// </summary>
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// GetBDCOpportunities1 repeats the flag-and-buffer layout in its own args type.
    /// </summary>
    public delegate void GetBDCOpportunities1CompletedEventHandler(object sender, GetBDCOpportunities1CompletedEventArgs e);

    public partial class GetBDCOpportunities1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetBDCOpportunities1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// GetChannelDiscounts returns three values, in this order: the flag, a message and a buffer.
    /// </summary>
    public delegate void GetChannelDiscountsCompletedEventHandler(object sender, GetChannelDiscountsCompletedEventArgs e);

    public partial class GetChannelDiscountsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetChannelDiscountsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// Element 1 is cast to string, which is a reference conversion. A null element gives null
        /// rather than throwing, while an element of any other type throws InvalidCastException.
        /// </summary>
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
        /// <summary>
        /// Example: results { true, "done", (byte)2 } gives Result true, pMessage "done" and
        /// dataBuffer 2.
        /// </summary>
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[2])); } }
    }

    /// <summary>
    /// GetRoomTypeDescriptions uses the same three-value order as GetChannelDiscounts: flag,
    /// pMessage, dataBuffer.
    /// </summary>
    public delegate void GetRoomTypeDescriptionsCompletedEventHandler(object sender, GetRoomTypeDescriptionsCompletedEventArgs e);

    public partial class GetRoomTypeDescriptionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetRoomTypeDescriptionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
        /// <summary>
        /// dataBuffer here reads index 2, because pMessage takes index 1.
        /// </summary>
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[2])); } }
    }

    /// <summary>
    /// GetRoomTypeExpectations has the same order: flag, message, buffer.
    /// </summary>
    public delegate void GetRoomTypeExpectationsCompletedEventHandler(object sender, GetRoomTypeExpectationsCompletedEventArgs e);

    public partial class GetRoomTypeExpectationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetRoomTypeExpectationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[2])); } }
    }

    /// <summary>
    /// GetLanguages returns only the flag and dataBuffer, with no message.
    /// </summary>
    public delegate void GetLanguagesCompletedEventHandler(object sender, GetLanguagesCompletedEventArgs e);

    public partial class GetLanguagesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetLanguagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// UploadOpportunity returns a flag and pMessage at index 1, with no buffer.
    /// </summary>
    public delegate void UploadOpportunityCompletedEventHandler(object sender, UploadOpportunityCompletedEventArgs e);

    public partial class UploadOpportunityCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadOpportunityCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// pMessage can be read even when Result is false, as long as the call itself did not fail
        /// and was not cancelled. Only Error or Cancelled make the getter throw.
        /// </summary>
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// UploadChannelDiscounts completions give a flag plus pMessage.
    /// </summary>
    public delegate void UploadChannelDiscountsCompletedEventHandler(object sender, UploadChannelDiscountsCompletedEventArgs e);

    public partial class UploadChannelDiscountsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadChannelDiscountsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// UploadRoomTypeDescriptions uses the same two-value layout of flag and message.
    /// </summary>
    public delegate void UploadRoomTypeDescriptionsCompletedEventHandler(object sender, UploadRoomTypeDescriptionsCompletedEventArgs e);

    public partial class UploadRoomTypeDescriptionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadRoomTypeDescriptionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// UploadRoomTypeExpectations matches the other uploads that return a message: flag at index 0,
    /// text at index 1.
    /// </summary>
    public delegate void UploadRoomTypeExpectationsCompletedEventHandler(object sender, UploadRoomTypeExpectationsCompletedEventArgs e);

    public partial class UploadRoomTypeExpectationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadRoomTypeExpectationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// This authorisation check and the one that follows each return just a bool.
    /// </summary>
    public delegate void GetBookingComCAPIAuthorisedCompletedEventHandler(object sender, GetBookingComCAPIAuthorisedCompletedEventArgs e);

    public partial class GetBookingComCAPIAuthorisedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetBookingComCAPIAuthorisedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// A completed call with results { false } gives false here. False is an answer, not a
        /// failure, and does not throw.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void GetCAPIAuthorisedCompletedEventHandler(object sender, GetCAPIAuthorisedCompletedEventArgs e);

    public partial class GetCAPIAuthorisedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetCAPIAuthorisedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// GetBDCPropertyScores puts dataBuffer before pMessage, the reverse of GetChannelDiscounts, so
    /// the indices differ even though the property names match.
    /// </summary>
    public delegate void GetBDCPropertyScoresCompletedEventHandler(object sender, GetBDCPropertyScoresCompletedEventArgs e);

    public partial class GetBDCPropertyScoresCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetBDCPropertyScoresCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// dataBuffer reads index 1 in this class.
        /// </summary>
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
        /// <summary>
        /// pMessage reads index 2 in this class. The index must follow the service's order, because
        /// reading a byte element as a string throws InvalidCastException.
        /// </summary>
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[2])); } }
    }

    /// <summary>
    /// GetBDCGuestReviews shares the order of GetBDCPropertyScores: flag, dataBuffer, pMessage.
    /// </summary>
    public delegate void GetBDCGuestReviewsCompletedEventHandler(object sender, GetBDCGuestReviewsCompletedEventArgs e);

    public partial class GetBDCGuestReviewsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetBDCGuestReviewsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
        /// <summary>
        /// Example: results { true, (byte)4, "ok" } gives dataBuffer 4 and pMessage "ok".
        /// </summary>
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[2])); } }
    }

    /// <summary>
    /// UploadBDCGuestReview returns a flag and pMessage.
    /// </summary>
    public delegate void UploadBDCGuestReviewCompletedEventHandler(object sender, UploadBDCGuestReviewCompletedEventArgs e);

    public partial class UploadBDCGuestReviewCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadBDCGuestReviewCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// This channel-agent download returns a flag and dataBuffer.
    /// </summary>
    public delegate void GetLordaliaChannelAgentsCompletedEventHandler(object sender, GetLordaliaChannelAgentsCompletedEventArgs e);

    public partial class GetLordaliaChannelAgentsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetLordaliaChannelAgentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// The matching channel-agent upload returns only a flag.
    /// </summary>
    public delegate void UploadLordaliaChannelAgentsCompletedEventHandler(object sender, UploadLordaliaChannelAgentsCompletedEventArgs e);

    public partial class UploadLordaliaChannelAgentsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadLordaliaChannelAgentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// VenueAuthorised completions carry a single bool Result.
    /// </summary>
    public delegate void VenueAuthorisedCompletedEventHandler(object sender, VenueAuthorisedCompletedEventArgs e);

    public partial class VenueAuthorisedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal VenueAuthorisedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// GetChannelRoomRates returns a flag and dataBuffer.
    /// </summary>
    public delegate void GetChannelRoomRatesCompletedEventHandler(object sender, GetChannelRoomRatesCompletedEventArgs e);

    public partial class GetChannelRoomRatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetChannelRoomRatesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// DeleteVenueRoomType, unlike DeleteVenueRoom above, gets a typed args class with a bool
    /// Result.
    /// </summary>
    public delegate void DeleteVenueRoomTypeCompletedEventHandler(object sender, DeleteVenueRoomTypeCompletedEventArgs e);

    public partial class DeleteVenueRoomTypeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteVenueRoomTypeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// DeleteVenueRates completions carry a single flag.
    /// </summary>
    public delegate void DeleteVenueRatesCompletedEventHandler(object sender, DeleteVenueRatesCompletedEventArgs e);

    public partial class DeleteVenueRatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteVenueRatesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// GetVenueChannelCurrencyNumber returns an int instead of a bool, so Result here is typed int.
    /// </summary>
    public delegate void GetVenueChannelCurrencyNumberCompletedEventHandler(object sender, GetVenueChannelCurrencyNumberCompletedEventArgs e);

    public partial class GetVenueChannelCurrencyNumberCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetVenueChannelCurrencyNumberCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Unboxes element 0 as int, so for results { 3 } Result is 3. A null element throws
        /// NullReferenceException, because int is a value type.
        /// </summary>
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    /// <summary>
    /// GetVenueChannelsIsCurrencyInUse answers with a bool.
    /// </summary>
    public delegate void GetVenueChannelsIsCurrencyInUseCompletedEventHandler(object sender, GetVenueChannelsIsCurrencyInUseCompletedEventArgs e);

    public partial class GetVenueChannelsIsCurrencyInUseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetVenueChannelsIsCurrencyInUseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// GetVenueChannelsSaveComms returns a flag and dataBuffer.
    /// </summary>
    public delegate void GetVenueChannelsSaveCommsCompletedEventHandler(object sender, GetVenueChannelsSaveCommsCompletedEventArgs e);

    public partial class GetVenueChannelsSaveCommsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetVenueChannelsSaveCommsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// DownloadVenueChannels names its out value channelBuffer rather than dataBuffer, but the
    /// index is still 1.
    /// </summary>
    public delegate void DownloadVenueChannelsCompletedEventHandler(object sender, DownloadVenueChannelsCompletedEventArgs e);

    public partial class DownloadVenueChannelsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadVenueChannelsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte channelBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// UploadVenueChannels returns a flag and pMessage.
    /// </summary>
    public delegate void UploadVenueChannelsCompletedEventHandler(object sender, UploadVenueChannelsCompletedEventArgs e);

    public partial class UploadVenueChannelsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadVenueChannelsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// DownloadIntegratorChannels also calls its out value channelBuffer.
    /// </summary>
    public delegate void DownloadIntegratorChannelsCompletedEventHandler(object sender, DownloadIntegratorChannelsCompletedEventArgs e);

    public partial class DownloadIntegratorChannelsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadIntegratorChannelsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte channelBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// SaveContractAgreement completions carry a single flag.
    /// </summary>
    public delegate void SaveContractAgreementCompletedEventHandler(object sender, SaveContractAgreementCompletedEventArgs e);

    public partial class SaveContractAgreementCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveContractAgreementCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// CRSCompare has two buffers after the flag: dataBuffer at index 1 and roomBuffer at index 2.
    /// </summary>
    public delegate void CRSCompareCompletedEventHandler(object sender, CRSCompareCompletedEventArgs e);

    public partial class CRSCompareCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CRSCompareCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
        /// <summary>
        /// Example: results { true, (byte)1, (byte)2 } gives dataBuffer 1 and roomBuffer 2. A
        /// results array with only two elements would make this getter throw
        /// IndexOutOfRangeException.
        /// </summary>
        public byte roomBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[2])); } }
    }

    /// <summary>
    /// AuthoriseVenue completions carry a single flag.
    /// </summary>
    public delegate void AuthoriseVenueCompletedEventHandler(object sender, AuthoriseVenueCompletedEventArgs e);

    public partial class AuthoriseVenueCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AuthoriseVenueCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// DownloadVenueProducts returns a flag and dataBuffer.
    /// </summary>
    public delegate void DownloadVenueProductsCompletedEventHandler(object sender, DownloadVenueProductsCompletedEventArgs e);

    public partial class DownloadVenueProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadVenueProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// DownloadSpecials and DownloadVenueSpecials share the flag-and-buffer layout in separate
    /// types.
    /// </summary>
    public delegate void DownloadSpecialsCompletedEventHandler(object sender, DownloadSpecialsCompletedEventArgs e);

    public partial class DownloadSpecialsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadSpecialsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void DownloadVenueSpecialsCompletedEventHandler(object sender, DownloadVenueSpecialsCompletedEventArgs e);

    public partial class DownloadVenueSpecialsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadVenueSpecialsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// DownloadChannelVenueSpecial returns a flag and dataBuffer, while the upload counterpart
    /// below returns only the flag.
    /// </summary>
    public delegate void DownloadChannelVenueSpecialCompletedEventHandler(object sender, DownloadChannelVenueSpecialCompletedEventArgs e);

    public partial class DownloadChannelVenueSpecialCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadChannelVenueSpecialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void UploadChannelVenueSpecialsCompletedEventHandler(object sender, UploadChannelVenueSpecialsCompletedEventArgs e);

    public partial class UploadChannelVenueSpecialsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadChannelVenueSpecialsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// DownloadImage returns a flag and dataBuffer.
    /// </summary>
    public delegate void DownloadImageCompletedEventHandler(object sender, DownloadImageCompletedEventArgs e);

    public partial class DownloadImageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadImageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// The three UpdateChannelVenueRateInfo variants here, and the plain one further down, each
    /// return only a bool.
    /// </summary>
    public delegate void UpdateChannelVenueRateInfoNewCompletedEventHandler(object sender, UpdateChannelVenueRateInfoNewCompletedEventArgs e);

    public partial class UpdateChannelVenueRateInfoNewCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateChannelVenueRateInfoNewCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UpdateChannelVenueRateInfoOwnWebsiteCompletedEventHandler(object sender, UpdateChannelVenueRateInfoOwnWebsiteCompletedEventArgs e);

    public partial class UpdateChannelVenueRateInfoOwnWebsiteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateChannelVenueRateInfoOwnWebsiteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// The V2 variant has its own args type, though its one member reads the same index.
    /// </summary>
    public delegate void UpdateChannelVenueRateInfoOwnWebsiteV2CompletedEventHandler(object sender, UpdateChannelVenueRateInfoOwnWebsiteV2CompletedEventArgs e);

    public partial class UpdateChannelVenueRateInfoOwnWebsiteV2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateChannelVenueRateInfoOwnWebsiteV2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// UpdateChannelManagerRateInfo and its 1 and 2 variants each return a single bool, each in a
    /// separate type.
    /// </summary>
    public delegate void UpdateChannelManagerRateInfoCompletedEventHandler(object sender, UpdateChannelManagerRateInfoCompletedEventArgs e);

    public partial class UpdateChannelManagerRateInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateChannelManagerRateInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UpdateChannelManagerRateInfo1CompletedEventHandler(object sender, UpdateChannelManagerRateInfo1CompletedEventArgs e);

    public partial class UpdateChannelManagerRateInfo1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateChannelManagerRateInfo1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UpdateChannelManagerRateInfo2CompletedEventHandler(object sender, UpdateChannelManagerRateInfo2CompletedEventArgs e);

    public partial class UpdateChannelManagerRateInfo2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateChannelManagerRateInfo2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// RemoveChannelManagementRates returns a single flag. RemoveChannelManagementRates2 below has
    /// its own type with the same member.
    /// </summary>
    public delegate void RemoveChannelManagementRatesCompletedEventHandler(object sender, RemoveChannelManagementRatesCompletedEventArgs e);

    public partial class RemoveChannelManagementRatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal RemoveChannelManagementRatesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// GetRateDescription returns a string as its main value, so Result is typed string.
    /// </summary>
    public delegate void GetRateDescriptionCompletedEventHandler(object sender, GetRateDescriptionCompletedEventArgs e);

    public partial class GetRateDescriptionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetRateDescriptionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// A null element 0 yields null, not an exception, so a caller that needs text must test
        /// for null itself.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    /// <summary>
    /// GetRatesLinkedToChannel returns a string array.
    /// </summary>
    public delegate void GetRatesLinkedToChannelCompletedEventHandler(object sender, GetRatesLinkedToChannelCompletedEventArgs e);

    public partial class GetRatesLinkedToChannelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetRatesLinkedToChannelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// The cast hands back the array held in results, not a copy, so changes made through it
        /// alter what later reads of Result return.
        /// </summary>
        public string[] Result { get { this.RaiseExceptionIfNecessary(); return ((string[])(this.results[0])); } }
    }

    public delegate void RemoveChannelManagementRates2CompletedEventHandler(object sender, RemoveChannelManagementRates2CompletedEventArgs e);

    public partial class RemoveChannelManagementRates2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal RemoveChannelManagementRates2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// RemoveChannelProperty completions carry a single flag.
    /// </summary>
    public delegate void RemoveChannelPropertyCompletedEventHandler(object sender, RemoveChannelPropertyCompletedEventArgs e);

    public partial class RemoveChannelPropertyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal RemoveChannelPropertyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// UpdatePropertyHotelcode completions carry a single flag.
    /// </summary>
    public delegate void UpdatePropertyHotelcodeCompletedEventHandler(object sender, UpdatePropertyHotelcodeCompletedEventArgs e);

    public partial class UpdatePropertyHotelcodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdatePropertyHotelcodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// RemoveChannelManagementRateCodes completions carry a single flag.
    /// </summary>
    public delegate void RemoveChannelManagementRateCodesCompletedEventHandler(object sender, RemoveChannelManagementRateCodesCompletedEventArgs e);

    public partial class RemoveChannelManagementRateCodesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal RemoveChannelManagementRateCodesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// The plain UpdateChannelVenueRateInfo variant also returns a single flag.
    /// </summary>
    public delegate void UpdateChannelVenueRateInfoCompletedEventHandler(object sender, UpdateChannelVenueRateInfoCompletedEventArgs e);

    public partial class UpdateChannelVenueRateInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateChannelVenueRateInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// DownloadAvailableVenues returns a flag and dataBuffer.
    /// </summary>
    public delegate void DownloadAvailableVenuesCompletedEventHandler(object sender, DownloadAvailableVenuesCompletedEventArgs e);

    public partial class DownloadAvailableVenuesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadAvailableVenuesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// CreateGroupFromPMS completions carry a single flag.
    /// </summary>
    public delegate void CreateGroupFromPMSCompletedEventHandler(object sender, CreateGroupFromPMSCompletedEventArgs e);

    public partial class CreateGroupFromPMSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CreateGroupFromPMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// CheckIfCRSGroupIDExists answers with a bool. False here means the answer was no, while a
    /// failed call throws from the getter instead.
    /// </summary>
    public delegate void CheckIfCRSGroupIDExistsCompletedEventHandler(object sender, CheckIfCRSGroupIDExistsCompletedEventArgs e);

    public partial class CheckIfCRSGroupIDExistsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CheckIfCRSGroupIDExistsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// GetDepositPercentage returns a flag and a float out value.
    /// </summary>
    public delegate void GetDepositPercentageCompletedEventHandler(object sender, GetDepositPercentageCompletedEventArgs e);

    public partial class GetDepositPercentageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetDepositPercentageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// Unboxes element 1 as float, and a boxed double there would throw InvalidCastException.
        /// With results { true, 12.5f }, pDepositPerc is 12.5.
        /// </summary>
        public float pDepositPerc { get { this.RaiseExceptionIfNecessary(); return ((float)(this.results[1])); } }
    }

    /// <summary>
    /// The detailed and the plain invoice-report calls both return a flag and an out value named
    /// data at index 1.
    /// </summary>
    public delegate void GetReservationsForInvoiceDetailedReportCompletedEventHandler(object sender, GetReservationsForInvoiceDetailedReportCompletedEventArgs e);

    public partial class GetReservationsForInvoiceDetailedReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetReservationsForInvoiceDetailedReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte data { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void GetReservationsForInvoiceReportCompletedEventHandler(object sender, GetReservationsForInvoiceReportCompletedEventArgs e);

    public partial class GetReservationsForInvoiceReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetReservationsForInvoiceReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte data { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// GetRateNameID returns an int as Result.
    /// </summary>
    public delegate void GetRateNameIDCompletedEventHandler(object sender, GetRateNameIDCompletedEventArgs e);

    public partial class GetRateNameIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetRateNameIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    /// <summary>
    /// DownloadInfoToPMS returns three values: the flag, infoBuffer and the lastDownloaded time.
    /// </summary>
    public delegate void DownloadInfoToPMSCompletedEventHandler(object sender, DownloadInfoToPMSCompletedEventArgs e);

    public partial class DownloadInfoToPMSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadInfoToPMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte infoBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
        /// <summary>
        /// Unboxes element 2 as DateTime. A null element throws NullReferenceException, because
        /// DateTime is a value type.
        /// </summary>
        public System.DateTime lastDownloaded { get { this.RaiseExceptionIfNecessary(); return ((System.DateTime)(this.results[2])); } }
    }

    /// <summary>
    /// DownloadRatesToPMS returns a flag and rateBuffer at index 1.
    /// </summary>
    public delegate void DownloadRatesToPMSCompletedEventHandler(object sender, DownloadRatesToPMSCompletedEventArgs e);

    public partial class DownloadRatesToPMSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadRatesToPMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte rateBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// SetRateUpdated completions carry a single flag.
    /// </summary>
    public delegate void SetRateUpdatedCompletedEventHandler(object sender, SetRateUpdatedCompletedEventArgs e);

    public partial class SetRateUpdatedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SetRateUpdatedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// DownloadVenue returns a flag and venueBuffer at index 1.
    /// </summary>
    public delegate void DownloadVenueCompletedEventHandler(object sender, DownloadVenueCompletedEventArgs e);

    public partial class DownloadVenueCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DownloadVenueCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte venueBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// UploadRateRules completions carry a single flag.
    /// </summary>
    public delegate void UploadRateRulesCompletedEventHandler(object sender, UploadRateRulesCompletedEventArgs e);

    public partial class UploadRateRulesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadRateRulesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// The three report uploads that follow (group, plain and New) each return a single flag.
    /// </summary>
    public delegate void UploadGroupBookingComReportsCompletedEventHandler(object sender, UploadGroupBookingComReportsCompletedEventArgs e);

    public partial class UploadGroupBookingComReportsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadGroupBookingComReportsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UploadBookingComReportsCompletedEventHandler(object sender, UploadBookingComReportsCompletedEventArgs e);

    public partial class UploadBookingComReportsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadBookingComReportsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UploadBookingComReportsNewCompletedEventHandler(object sender, UploadBookingComReportsNewCompletedEventArgs e);

    public partial class UploadBookingComReportsNewCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadBookingComReportsNewCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// CancelChannelReservation returns a flag and pMessage.
    /// </summary>
    public delegate void CancelChannelReservationCompletedEventHandler(object sender, CancelChannelReservationCompletedEventArgs e);

    public partial class CancelChannelReservationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CancelChannelReservationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// pMessage is read independently of Result, so it can be read even when Result is false.
        /// </summary>
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// This cancel-reasons download returns a flag and dataBuffer.
    /// </summary>
    public delegate void GetAirBNBCancelReasonsCompletedEventHandler(object sender, GetAirBNBCancelReasonsCompletedEventArgs e);

    public partial class GetAirBNBCancelReasonsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetAirBNBCancelReasonsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// LinkRoomToChannel and LinkRoomToChannel1 each return a single flag.
    /// </summary>
    public delegate void LinkRoomToChannelCompletedEventHandler(object sender, LinkRoomToChannelCompletedEventArgs e);

    public partial class LinkRoomToChannelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LinkRoomToChannelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void LinkRoomToChannel1CompletedEventHandler(object sender, LinkRoomToChannel1CompletedEventArgs e);

    public partial class LinkRoomToChannel1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LinkRoomToChannel1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// RemoveWebRoomsFromChannel returns only a flag, while the 1 variant below adds pMessage at
    /// index 1.
    /// </summary>
    public delegate void RemoveWebRoomsFromChannelCompletedEventHandler(object sender, RemoveWebRoomsFromChannelCompletedEventArgs e);

    public partial class RemoveWebRoomsFromChannelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal RemoveWebRoomsFromChannelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void RemoveWebRoomsFromChannel1CompletedEventHandler(object sender, RemoveWebRoomsFromChannel1CompletedEventArgs e);

    public partial class RemoveWebRoomsFromChannel1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal RemoveWebRoomsFromChannel1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pMessage { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// GetWebRoomProductIdsLinkedToChannel returns a flag and dataBuffer.
    /// </summary>
    public delegate void GetWebRoomProductIdsLinkedToChannelCompletedEventHandler(object sender, GetWebRoomProductIdsLinkedToChannelCompletedEventArgs e);

    public partial class GetWebRoomProductIdsLinkedToChannelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetWebRoomProductIdsLinkedToChannelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// GetChannelRoomsLinkedToChannel and GetChannelRoomTypes each return a flag and dataBuffer.
    /// </summary>
    public delegate void GetChannelRoomsLinkedToChannelCompletedEventHandler(object sender, GetChannelRoomsLinkedToChannelCompletedEventArgs e);

    public partial class GetChannelRoomsLinkedToChannelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetChannelRoomsLinkedToChannelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void GetChannelRoomTypesCompletedEventHandler(object sender, GetChannelRoomTypesCompletedEventArgs e);

    public partial class GetChannelRoomTypesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetChannelRoomTypesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// LoadChannelRoomTypeImages returns a flag and dataBuffer.
    /// </summary>
    public delegate void LoadChannelRoomTypeImagesCompletedEventHandler(object sender, LoadChannelRoomTypeImagesCompletedEventArgs e);

    public partial class LoadChannelRoomTypeImagesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadChannelRoomTypeImagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// GetAllRoomTypeFacilities returns a flag and dataBuffer.
    /// </summary>
    public delegate void GetAllRoomTypeFacilitiesCompletedEventHandler(object sender, GetAllRoomTypeFacilitiesCompletedEventArgs e);

    public partial class GetAllRoomTypeFacilitiesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetAllRoomTypeFacilitiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// ProductTypeExists returns the bool answer and pOutProductTypeID at index 1.
    /// </summary>
    public delegate void ProductTypeExistsCompletedEventHandler(object sender, ProductTypeExistsCompletedEventArgs e);

    public partial class ProductTypeExistsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ProductTypeExistsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// Unboxes element 1 as int. The ID can be read even when Result is false, and its value
        /// then depends on what the service put there.
        /// </summary>
        public int pOutProductTypeID { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[1])); } }
    }

    /// <summary>
    /// GetChannelPropertyID returns a flag and pChannelPropertyID as an int.
    /// </summary>
    public delegate void GetChannelPropertyIDCompletedEventHandler(object sender, GetChannelPropertyIDCompletedEventArgs e);

    public partial class GetChannelPropertyIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetChannelPropertyIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public int pChannelPropertyID { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[1])); } }
    }

    /// <summary>
    /// UploadProductTypeInfo returns a flag and pProductTypeID as an int.
    /// </summary>
    public delegate void UploadProductTypeInfoCompletedEventHandler(object sender, UploadProductTypeInfoCompletedEventArgs e);

    public partial class UploadProductTypeInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UploadProductTypeInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public int pProductTypeID { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[1])); } }
    }

    /// <summary>
    /// GetHotelCode and GetHotelCode1 return a flag and pHotelCode as a string.
    /// </summary>
    public delegate void GetHotelCodeCompletedEventHandler(object sender, GetHotelCodeCompletedEventArgs e);

    public partial class GetHotelCodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetHotelCodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pHotelCode { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    public delegate void GetHotelCode1CompletedEventHandler(object sender, GetHotelCode1CompletedEventArgs e);

    public partial class GetHotelCode1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetHotelCode1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pHotelCode { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// GetLegalEntityID returns its ID as a string, not an int, at index 1.
    /// </summary>
    public delegate void GetLegalEntityIDCompletedEventHandler(object sender, GetLegalEntityIDCompletedEventArgs e);

    public partial class GetLegalEntityIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetLegalEntityIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string pLegalEntityID { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    /// <summary>
    /// GetRateCodeInfos returns a flag and dataBuffer.
    /// </summary>
    public delegate void GetRateCodeInfosCompletedEventHandler(object sender, GetRateCodeInfosCompletedEventArgs e);

    public partial class GetRateCodeInfosCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetRateCodeInfosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// IsRateOnline, IsRoomOnline, IsRateLinkedToChannel and IsRateLinkedToChannels each answer
    /// with a single bool.
    /// </summary>
    public delegate void IsRateOnlineCompletedEventHandler(object sender, IsRateOnlineCompletedEventArgs e);

    public partial class IsRateOnlineCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal IsRateOnlineCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void IsRoomOnlineCompletedEventHandler(object sender, IsRoomOnlineCompletedEventArgs e);

    public partial class IsRoomOnlineCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal IsRoomOnlineCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void IsRateLinkedToChannelCompletedEventHandler(object sender, IsRateLinkedToChannelCompletedEventArgs e);

    public partial class IsRateLinkedToChannelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal IsRateLinkedToChannelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void IsRateLinkedToChannelsCompletedEventHandler(object sender, IsRateLinkedToChannelsCompletedEventArgs e);

    public partial class IsRateLinkedToChannelsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal IsRateLinkedToChannelsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// GetVenueAttractions and GetVenueAttractions1 return a flag and dataBuffer in separate types.
    /// </summary>
    public delegate void GetVenueAttractionsCompletedEventHandler(object sender, GetVenueAttractionsCompletedEventArgs e);

    public partial class GetVenueAttractionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetVenueAttractionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void GetVenueAttractions1CompletedEventHandler(object sender, GetVenueAttractions1CompletedEventArgs e);

    public partial class GetVenueAttractions1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetVenueAttractions1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte dataBuffer { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// SaveVenueAttractions completions carry a single flag.
    /// </summary>
    public delegate void SaveVenueAttractionsCompletedEventHandler(object sender, SaveVenueAttractionsCompletedEventArgs e);

    public partial class SaveVenueAttractionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveVenueAttractionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// The remaining handlers, from GetVenueFeePolicies on, all take base args and expose no typed
    /// results.
    /// </summary>
    public delegate void GetVenueFeePoliciesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetVenueFeePolicies1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// SaveVenueFeePolicies and UploadVenueFeePolicies complete with Error, Cancelled and UserState
    /// only.
    /// </summary>
    public delegate void SaveVenueFeePoliciesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadVenueFeePoliciesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// GetVenueNamesFromSHD completes with base args, so its handler reads no names from the args.
    /// </summary>
    public delegate void GetVenueNamesFromSHDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetVenueRateChannelsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// GetPolicySetups and its 1 variant have separate handler types with the same shape.
    /// </summary>
    public delegate void GetPolicySetupsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetPolicySetups1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadPolicySetups and its 1 variant also complete with base args.
    /// </summary>
    public delegate void UploadPolicySetupsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadPolicySetups1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// The BDC promotion calls, both gets and the upload, report only the base outcome fields.
    /// </summary>
    public delegate void GetBDCPromotionsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetBDCPromotions1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadBDCPromotionsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// MustUpgrade completes with base args, so its handler gets no answer value from these args.
    /// </summary>
    public delegate void MustUpgradeCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// GetVersion completes with base args, so its handler reads no version from the args.
    /// </summary>
    public delegate void GetVersionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadVenueInfo and UploadVenueInfoNew have separate handler types of the same shape.
    /// </summary>
    public delegate void UploadVenueInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadVenueInfoNewCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// The venue restaurant uploads and gets, each with a 1 variant, all take base args.
    /// </summary>
    public delegate void UploadVenueRestaurantCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadVenueRestaurant1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetVenueRestaurantCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetVenueRestaurant1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// The three venue-info upload handlers here (plain, New and 1) are separate types with one
    /// signature.
    /// </summary>
    public delegate void UploadBookingComVenueInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadBookingComVenueInfoNewCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadBookingComVenueInfo1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadChannelPropertyInfo and both DownloadChannelPropertyInfo variants complete with base
    /// args only.
    /// </summary>
    public delegate void UploadChannelPropertyInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DownloadChannelPropertyInfo1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DownloadChannelPropertyInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// The hotel pull and the three venue-status checks that follow report only Error, Cancelled
    /// and UserState.
    /// </summary>
    public delegate void PullBookingComHotelCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void CheckBookingComVenueStatusCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void CheckBookingComVenueStatus1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void CheckBookingComVenueStatus2CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// OpenChannelRooms completes with base args.
    /// </summary>
    public delegate void OpenChannelRoomsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadChannelRoomTypeFacilities and UploadChannelBedSetups complete with outcome fields
    /// only.
    /// </summary>
    public delegate void UploadChannelRoomTypeFacilitiesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadChannelBedSetupsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// GetVenueChannelRateRules and DeleteRateRules complete with base args.
    /// </summary>
    public delegate void GetVenueChannelRateRulesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteRateRulesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UpDateRooms and UploadRoomInfo complete with base args.
    /// </summary>
    public delegate void UpDateRoomsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadRoomInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UploadRoomTypeInfo and its 1 variant have separate handler types of the same shape.
    /// </summary>
    public delegate void UploadRoomTypeInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadRoomTypeInfo1CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// RemoveRoomTypeFromProperty completes with base args.
    /// </summary>
    public delegate void RemoveRoomTypeFromPropertyCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// This room-type upload handler and its New variant below are the last base-args handlers,
    /// each with a separate type.
    /// </summary>
    public delegate void UploadBookingComRoomTypeInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UploadBookingComRoomTypeInfoNewCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

}
