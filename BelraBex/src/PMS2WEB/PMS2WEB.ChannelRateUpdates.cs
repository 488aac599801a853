/*
 * Client calls for a SOAP web service that authorises venues, downloads venue products, specials
 * and images as byte buffers, uploads specials, and updates or removes channel rate details. A
 * blocking method passes the operation name and a positional argument array to Invoke. It then
 * unboxes the boolean reply from results[0] and, for downloads, the out buffer from results[1].
 * The Async forms hand the same arguments to InvokeAsync with a cached callback, and the matching
 * On...OperationCompleted method wraps the finished call in a typed event args object and raises
 * that operation's Completed event.
 */
namespace BelraBex.PMS2WEB {
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Full async form of AuthoriseVenue: the channel, venue and integrator IDs go out as
        /// positional arguments in that order. The name string is how InvokeAsync finds this
        /// operation's SOAP description on the client class, so it must stay in step with the
        /// method it names. userState travels with the call and returns in the completed args, so a
        /// caller can tell several outstanding AuthoriseVenue calls apart or cancel one by that
        /// state.
        /// </summary>
        public void AuthoriseVenueAsync(int pChannelID, int pVenueID, int pIntegratorID, object userState) {
            // The callback delegate is built on first use and kept in the field, so later calls
            // reuse it and do not allocate a new one each time.
            if ((this.AuthoriseVenueOperationCompleted == null)) {
                this.AuthoriseVenueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAuthoriseVenueOperationCompleted);
            }
            // InvokeAsync returns at once. The reply, or a failure of the remote call, arrives
            // later through the cached callback, and a failure shows up as Error on the completed
            // args rather than as an exception from this method.
            this.InvokeAsync("AuthoriseVenue", new object[] {
                        pChannelID,
                        pVenueID,
                        pIntegratorID}, this.AuthoriseVenueOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when an AuthoriseVenue async call finishes, posted through the synchronization
        /// context captured when InvokeAsync was called, such as a UI thread. If nothing has
        /// subscribed to AuthoriseVenueCompleted, the result is dropped, including any error.
        /// </summary>
        private void OnAuthoriseVenueOperationCompleted(object arg) {
            if ((this.AuthoriseVenueCompleted != null)) {
                // InvokeAsync hands this callback an InvokeCompletedEventArgs, so the cast holds.
                // Its Results array has the same layout the blocking call reads: return value
                // first, then out values.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The proxy itself is the sender, so one handler can serve several proxy instances
                // and still know which one finished.
                this.AuthoriseVenueCompleted(this, new AuthoriseVenueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The header attribute sends the member named AuthenticationHeaderValue as a SOAP header,
        /// so its value at call time is what the server sees. Wrapped literal style means the body
        /// is one element named after the operation, with one child per parameter in declaration
        /// order.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadVenueProducts", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadVenueProducts(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Invoke blocks until the reply arrives, and it throws on a SOAP fault or a transport
            // failure, so neither line below runs then. The reply array holds the return value
            // first, then each out parameter in declaration order.
            object[] results = this.Invoke("DownloadVenueProducts", new object[] {
                        venueID});
            // Example: a reply carrying true and a three-byte buffer gives results = { true,
            // byte[3] }, so index 1 is the buffer. The serializer has already turned the base64
            // text into raw bytes.
            dataBuffer = ((byte[])(results[1]));
            // Unboxing needs results[0] to be a boxed bool. dataBuffer is set from the reply
            // before this line whichever way the flag turns out, so callers should check the
            // returned flag before using the buffer.
            return ((bool)(results[0]));
        }
        /// <summary>
        /// Short form that passes a null userState. Completions from calls made this way carry no
        /// state to tell them apart, so use the long form when several may be in flight.
        /// </summary>
        public void DownloadVenueProductsAsync(int venueID) {
            this.DownloadVenueProductsAsync(venueID, null);
        }
        
        /// <summary>
        /// Sends venueID as the only argument. The finished call reaches
        /// DownloadVenueProductsCompleted, whose args carry the same Results array the blocking
        /// form reads: the flag at index 0 and the buffer at index 1.
        /// </summary>
        public void DownloadVenueProductsAsync(int venueID, object userState) {
            // The same lazy, reuse-once delegate set-up as the other async forms. Each operation
            // keeps its own field, so callbacks for different operations never mix.
            if ((this.DownloadVenueProductsOperationCompleted == null)) {
                this.DownloadVenueProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadVenueProductsOperationCompleted);
            }
            // The operation name must match the blocking DownloadVenueProducts method, because the
            // SOAP action, namespaces and header binding are read from that method's attributes.
            this.InvokeAsync("DownloadVenueProducts", new object[] {
                        venueID}, this.DownloadVenueProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for DownloadVenueProducts. With no subscriber, the downloaded buffer is
        /// dropped.
        /// </summary>
        private void OnDownloadVenueProductsOperationCompleted(object arg) {
            if ((this.DownloadVenueProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error, Cancelled and UserState pass through unchanged, so a handler should look
                // at Error and Cancelled before reading the buffer from the typed args.
                this.DownloadVenueProductsCompleted(this, new DownloadVenueProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same header and wrapped literal binding as the other calls, but this operation takes no
        /// inputs, so the request body is an empty wrapper element plus the header.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadSpecials", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadSpecials([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // The empty array matches the empty parameter list. Passing any elements here would
            // not line up with the method's parameter description.
            object[] results = this.Invoke("DownloadSpecials", new object[0]);
            // As with the per-venue download, index 1 holds the decoded out buffer and index 0 the
            // boolean reply.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void DownloadSpecialsAsync() {
            this.DownloadSpecialsAsync(null);
        }
        
        /// <summary>
        /// Has no operation inputs, so only the callback and userState reach InvokeAsync beside the
        /// name and the empty argument array.
        /// </summary>
        public void DownloadSpecialsAsync(object userState) {
            if ((this.DownloadSpecialsOperationCompleted == null)) {
                this.DownloadSpecialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadSpecialsOperationCompleted);
            }
            // The empty object array mirrors the blocking call. Both forms must send the same
            // argument shape for the same operation name.
            this.InvokeAsync("DownloadSpecials", new object[0], this.DownloadSpecialsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for DownloadSpecials. Nothing is raised when no handler is attached.
        /// </summary>
        private void OnDownloadSpecialsOperationCompleted(object arg) {
            if ((this.DownloadSpecialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadSpecialsCompleted(this, new DownloadSpecialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The per-venue form of the specials download. pVenueID becomes the single child element
        /// of the request wrapper.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadVenueSpecials", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadVenueSpecials(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Blocks on the round trip. A SOAP fault surfaces here as an exception rather than as
            // a false return.
            object[] results = this.Invoke("DownloadVenueSpecials", new object[] {
                        pVenueID});
            // The reply layout is the same as the other downloads: flag first, base64-decoded
            // buffer second.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form with a null userState.
        /// </summary>
        public void DownloadVenueSpecialsAsync(int pVenueID) {
            this.DownloadVenueSpecialsAsync(pVenueID, null);
        }
        
        /// <summary>
        /// Sends pVenueID alone. The reply reaches DownloadVenueSpecialsCompleted through the
        /// cached callback below.
        /// </summary>
        public void DownloadVenueSpecialsAsync(int pVenueID, object userState) {
            if ((this.DownloadVenueSpecialsOperationCompleted == null)) {
                this.DownloadVenueSpecialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadVenueSpecialsOperationCompleted);
            }
            // The argument array order must match the blocking method's parameter order, since
            // values are matched to parameters by position and not by name.
            this.InvokeAsync("DownloadVenueSpecials", new object[] {
                        pVenueID}, this.DownloadVenueSpecialsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for DownloadVenueSpecials.
        /// </summary>
        private void OnDownloadVenueSpecialsOperationCompleted(object arg) {
            if ((this.DownloadVenueSpecialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadVenueSpecialsCompleted(this, new DownloadVenueSpecialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Picks one special by channel, venue and date. pDate is written as an XML dateTime by the
        /// serializer, and its Kind decides whether an offset or a trailing Z is sent, so Local and
        /// Utc values for the same clock time reach the server differently.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadChannelVenueSpecial", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadChannelVenueSpecial(int pChannelID, int pVenueID, System.DateTime pDate, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Three arguments, in the order channel, venue, date. Swapping the two int IDs would
            // still serialize without error but would send each value under the other's element
            // name.
            object[] results = this.Invoke("DownloadChannelVenueSpecial", new object[] {
                        pChannelID,
                        pVenueID,
                        pDate});
            // The out buffer holds the downloaded special as raw bytes; the flag at index 0 is
            // read after it.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards all three values with a null userState.
        /// </summary>
        public void DownloadChannelVenueSpecialAsync(int pChannelID, int pVenueID, System.DateTime pDate) {
            this.DownloadChannelVenueSpecialAsync(pChannelID, pVenueID, pDate, null);
        }
        
        /// <summary>
        /// Same argument order as the blocking call. The date passes as a boxed DateTime and is
        /// formatted only when the request is serialized.
        /// </summary>
        public void DownloadChannelVenueSpecialAsync(int pChannelID, int pVenueID, System.DateTime pDate, object userState) {
            if ((this.DownloadChannelVenueSpecialOperationCompleted == null)) {
                this.DownloadChannelVenueSpecialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadChannelVenueSpecialOperationCompleted);
            }
            // InvokeAsync takes the array as given. The positional rule from the blocking form
            // applies here too.
            this.InvokeAsync("DownloadChannelVenueSpecial", new object[] {
                        pChannelID,
                        pVenueID,
                        pDate}, this.DownloadChannelVenueSpecialOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for DownloadChannelVenueSpecial. It raises
        /// DownloadChannelVenueSpecialCompleted only when that event has a subscriber.
        /// </summary>
        private void OnDownloadChannelVenueSpecialOperationCompleted(object arg) {
            if ((this.DownloadChannelVenueSpecialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadChannelVenueSpecialCompleted(this, new DownloadChannelVenueSpecialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The upload direction for specials: dataBuffer is an input here, written to the request
        /// as base64 text after the two IDs.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadChannelVenueSpecials", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadChannelVenueSpecials(int pChannelID, int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // There is no out parameter, so the reply array holds only the boolean result.
            object[] results = this.Invoke("UploadChannelVenueSpecials", new object[] {
                        pChannelID,
                        pVenueID,
                        dataBuffer});
            // Index 0 is the only entry read. A SOAP fault has already been thrown by Invoke, so
            // reaching this line means a well-formed reply arrived.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form with a null userState.
        /// </summary>
        public void UploadChannelVenueSpecialsAsync(int pChannelID, int pVenueID, byte[] dataBuffer) {
            this.UploadChannelVenueSpecialsAsync(pChannelID, pVenueID, dataBuffer, null);
        }
        
        /// <summary>
        /// The buffer reference goes into the argument array and is serialized when the request is
        /// written, so the caller should not change its contents while the call is pending.
        /// </summary>
        public void UploadChannelVenueSpecialsAsync(int pChannelID, int pVenueID, byte[] dataBuffer, object userState) {
            if ((this.UploadChannelVenueSpecialsOperationCompleted == null)) {
                this.UploadChannelVenueSpecialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadChannelVenueSpecialsOperationCompleted);
            }
            // Positional order is channel, venue, buffer, matching the blocking method.
            this.InvokeAsync("UploadChannelVenueSpecials", new object[] {
                        pChannelID,
                        pVenueID,
                        dataBuffer}, this.UploadChannelVenueSpecialsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for UploadChannelVenueSpecials.
        /// </summary>
        private void OnUploadChannelVenueSpecialsOperationCompleted(object arg) {
            if ((this.UploadChannelVenueSpecialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadChannelVenueSpecialsCompleted(this, new UploadChannelVenueSpecialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fetches one image as bytes. pIsAccomm is sent as the XML boolean text true or false, and
        /// the meaning of the IDs is up to the service.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadImage", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadImage(int pVenueID, int pImgID, int pTagID, bool pIsAccomm, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Four arguments: venue, image, tag, then the flag, matched by position to the
            // blocking method's parameters.
            object[] results = this.Invoke("DownloadImage", new object[] {
                        pVenueID,
                        pImgID,
                        pTagID,
                        pIsAccomm});
            // The decoded image bytes come from index 1 of the reply. The bytes are returned as
            // received, without any check of their format.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        public void DownloadImageAsync(int pVenueID, int pImgID, int pTagID, bool pIsAccomm) {
            this.DownloadImageAsync(pVenueID, pImgID, pTagID, pIsAccomm, null);
        }
        
        /// <summary>
        /// Same four arguments in the same order. The completed args for this operation carry the
        /// image buffer in Results.
        /// </summary>
        public void DownloadImageAsync(int pVenueID, int pImgID, int pTagID, bool pIsAccomm, object userState) {
            if ((this.DownloadImageOperationCompleted == null)) {
                this.DownloadImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadImageOperationCompleted);
            }
            // Passes the cached DownloadImage callback, so each completion routes to
            // DownloadImageCompleted.
            this.InvokeAsync("DownloadImage", new object[] {
                        pVenueID,
                        pImgID,
                        pTagID,
                        pIsAccomm}, this.DownloadImageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for DownloadImage.
        /// </summary>
        private void OnDownloadImageOperationCompleted(object arg) {
            if ((this.DownloadImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadImageCompleted(this, new DownloadImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends eleven values describing a rate for one channel and venue: price text, rate name
        /// and ID, company price text, company rate name and ID, description, package flag and
        /// currency symbol. All are plain XML elements, and no buffer is involved.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdateChannelVenueRateInfoNew", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelVenueRateInfoNew(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            // The eleven values must stay in the exact parameter order. Two string slots swapped,
            // such as pRateName and pRateDesc, would serialize without error but carry the wrong
            // text under each element name.
            object[] results = this.Invoke("UpdateChannelVenueRateInfoNew", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol});
            // Only the boolean reply is returned; the service sends back no rate data.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form that forwards all eleven values with a null userState.
        /// </summary>
        public void UpdateChannelVenueRateInfoNewAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            this.UpdateChannelVenueRateInfoNewAsync(pChannelID, pVenueID, pPriceText, pRateName, pRateNameID, pCompanyPriceText, pCompRateName, pCompRateNameID, pRateDesc, pIsPackage, pCurrencySymbol, null);
        }
        
        /// <summary>
        /// Same eleven values, plus userState for matching the completion to this call.
        /// </summary>
        public void UpdateChannelVenueRateInfoNewAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol, object userState) {
            if ((this.UpdateChannelVenueRateInfoNewOperationCompleted == null)) {
                this.UpdateChannelVenueRateInfoNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelVenueRateInfoNewOperationCompleted);
            }
            // Positional order here must match both the blocking method and the short form above,
            // or the server receives values under the wrong names.
            this.InvokeAsync("UpdateChannelVenueRateInfoNew", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol}, this.UpdateChannelVenueRateInfoNewOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for UpdateChannelVenueRateInfoNew.
        /// </summary>
        private void OnUpdateChannelVenueRateInfoNewOperationCompleted(object arg) {
            if ((this.UpdateChannelVenueRateInfoNewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelVenueRateInfoNewCompleted(this, new UpdateChannelVenueRateInfoNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a buffer first, then channel and venue IDs, then four description strings and four
        /// package flags, numbered pRateDesc and pRateDesc2 to pRateDesc4, and pIsPackage to
        /// pIsPackage4. The buffer is written as base64.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdateChannelVenueRateInfoOwnWebsite", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelVenueRateInfoOwnWebsite([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4) {
            // Eleven positional values. The first description pairs with the first flag by their
            // place in the list, not by any link the code enforces.
            object[] results = this.Invoke("UpdateChannelVenueRateInfoOwnWebsite", new object[] {
                        dataBuffer,
                        pChannelID,
                        pVenueID,
                        pRateDesc,
                        pRateDesc2,
                        pRateDesc3,
                        pRateDesc4,
                        pIsPackage,
                        pIsPackage2,
                        pIsPackage3,
                        pIsPackage4});
            // The boolean reply is the only result; the buffer is input-only for this operation.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form with a null userState.
        /// </summary>
        public void UpdateChannelVenueRateInfoOwnWebsiteAsync(byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4) {
            this.UpdateChannelVenueRateInfoOwnWebsiteAsync(dataBuffer, pChannelID, pVenueID, pRateDesc, pRateDesc2, pRateDesc3, pRateDesc4, pIsPackage, pIsPackage2, pIsPackage3, pIsPackage4, null);
        }
        
        /// <summary>
        /// The same eleven values, in the same order, as the blocking call.
        /// </summary>
        public void UpdateChannelVenueRateInfoOwnWebsiteAsync(byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4, object userState) {
            if ((this.UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted == null)) {
                this.UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelVenueRateInfoOwnWebsiteOperationCompleted);
            }
            // Passes the cached OwnWebsite callback. The V2 operation below keeps its own separate
            // callback and event.
            this.InvokeAsync("UpdateChannelVenueRateInfoOwnWebsite", new object[] {
                        dataBuffer,
                        pChannelID,
                        pVenueID,
                        pRateDesc,
                        pRateDesc2,
                        pRateDesc3,
                        pRateDesc4,
                        pIsPackage,
                        pIsPackage2,
                        pIsPackage3,
                        pIsPackage4}, this.UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for UpdateChannelVenueRateInfoOwnWebsite.
        /// </summary>
        private void OnUpdateChannelVenueRateInfoOwnWebsiteOperationCompleted(object arg) {
            if ((this.UpdateChannelVenueRateInfoOwnWebsiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelVenueRateInfoOwnWebsiteCompleted(this, new UpdateChannelVenueRateInfoOwnWebsiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The V2 operation takes everything the previous one does, plus four more flags,
        /// pIsPackageInclusive1 to pIsPackageInclusive4, giving fifteen parameters in all. The two
        /// operations are separate SOAP actions, so choosing between them picks which server
        /// operation runs.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdateChannelVenueRateInfoOwnWebsiteV2", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelVenueRateInfoOwnWebsiteV2([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4, bool pIsPackageInclusive1, bool pIsPackageInclusive2, bool pIsPackageInclusive3, bool pIsPackageInclusive4) {
            // Fifteen positional values. The four inclusive flags follow the four package flags,
            // so the nth inclusive flag sits four places after the nth package flag.
            object[] results = this.Invoke("UpdateChannelVenueRateInfoOwnWebsiteV2", new object[] {
                        dataBuffer,
                        pChannelID,
                        pVenueID,
                        pRateDesc,
                        pRateDesc2,
                        pRateDesc3,
                        pRateDesc4,
                        pIsPackage,
                        pIsPackage2,
                        pIsPackage3,
                        pIsPackage4,
                        pIsPackageInclusive1,
                        pIsPackageInclusive2,
                        pIsPackageInclusive3,
                        pIsPackageInclusive4});
            // As before, only index 0 is read.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form that forwards all fifteen values with a null userState.
        /// </summary>
        public void UpdateChannelVenueRateInfoOwnWebsiteV2Async(byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4, bool pIsPackageInclusive1, bool pIsPackageInclusive2, bool pIsPackageInclusive3, bool pIsPackageInclusive4) {
            this.UpdateChannelVenueRateInfoOwnWebsiteV2Async(dataBuffer, pChannelID, pVenueID, pRateDesc, pRateDesc2, pRateDesc3, pRateDesc4, pIsPackage, pIsPackage2, pIsPackage3, pIsPackage4, pIsPackageInclusive1, pIsPackageInclusive2, pIsPackageInclusive3, pIsPackageInclusive4, null);
        }
        
        /// <summary>
        /// The same fifteen values plus userState. This is the longest argument list in the file,
        /// so a reorder here is the easiest mistake to miss.
        /// </summary>
        public void UpdateChannelVenueRateInfoOwnWebsiteV2Async(byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4, bool pIsPackageInclusive1, bool pIsPackageInclusive2, bool pIsPackageInclusive3, bool pIsPackageInclusive4, object userState) {
            if ((this.UpdateChannelVenueRateInfoOwnWebsiteV2OperationCompleted == null)) {
                this.UpdateChannelVenueRateInfoOwnWebsiteV2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelVenueRateInfoOwnWebsiteV2OperationCompleted);
            }
            // Uses the V2 operation name and V2 callback; mixing these with the non-V2 ones would
            // route the completion to the wrong event.
            this.InvokeAsync("UpdateChannelVenueRateInfoOwnWebsiteV2", new object[] {
                        dataBuffer,
                        pChannelID,
                        pVenueID,
                        pRateDesc,
                        pRateDesc2,
                        pRateDesc3,
                        pRateDesc4,
                        pIsPackage,
                        pIsPackage2,
                        pIsPackage3,
                        pIsPackage4,
                        pIsPackageInclusive1,
                        pIsPackageInclusive2,
                        pIsPackageInclusive3,
                        pIsPackageInclusive4}, this.UpdateChannelVenueRateInfoOwnWebsiteV2OperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for UpdateChannelVenueRateInfoOwnWebsiteV2.
        /// </summary>
        private void OnUpdateChannelVenueRateInfoOwnWebsiteV2OperationCompleted(object arg) {
            if ((this.UpdateChannelVenueRateInfoOwnWebsiteV2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelVenueRateInfoOwnWebsiteV2Completed(this, new UpdateChannelVenueRateInfoOwnWebsiteV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A seven-value rate update: channel, venue, rate name and ID, description, package flag
        /// and currency symbol. Unlike UpdateChannelVenueRateInfoNew, it has no price or company
        /// fields.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdateChannelManagerRateInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelManagerRateInfo(int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            // The order of the seven values matches the signature, and the boolean reply at index
            // 0 is the only result.
            object[] results = this.Invoke("UpdateChannelManagerRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pRateName,
                        pRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol});
            // Invoke has already thrown on any fault, so false here is a reply sent by the
            // service.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form with a null userState.
        /// </summary>
        public void UpdateChannelManagerRateInfoAsync(int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            this.UpdateChannelManagerRateInfoAsync(pChannelID, pVenueID, pRateName, pRateNameID, pRateDesc, pIsPackage, pCurrencySymbol, null);
        }
        
        /// <summary>
        /// The same seven values plus userState.
        /// </summary>
        public void UpdateChannelManagerRateInfoAsync(int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol, object userState) {
            if ((this.UpdateChannelManagerRateInfoOperationCompleted == null)) {
                this.UpdateChannelManagerRateInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelManagerRateInfoOperationCompleted);
            }
            // Passes the cached callback for this operation only. The numbered variants that
            // follow each keep their own field.
            this.InvokeAsync("UpdateChannelManagerRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pRateName,
                        pRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol}, this.UpdateChannelManagerRateInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for UpdateChannelManagerRateInfo.
        /// </summary>
        private void OnUpdateChannelManagerRateInfoOperationCompleted(object arg) {
            if ((this.UpdateChannelManagerRateInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelManagerRateInfoCompleted(this, new UpdateChannelManagerRateInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Like UpdateChannelManagerRateInfo, but with pChannelPropertyID in front, giving eight
        /// parameters. Calling the plain form instead sends no property ID at all.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdateChannelManagerRateInfo1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelManagerRateInfo1(int pChannelPropertyID, int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            // pChannelPropertyID comes first; the other seven follow in the same order as the
            // seven-value form.
            object[] results = this.Invoke("UpdateChannelManagerRateInfo1", new object[] {
                        pChannelPropertyID,
                        pChannelID,
                        pVenueID,
                        pRateName,
                        pRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol});
            // Returns the service's boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form with a null userState.
        /// </summary>
        public void UpdateChannelManagerRateInfo1Async(int pChannelPropertyID, int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            this.UpdateChannelManagerRateInfo1Async(pChannelPropertyID, pChannelID, pVenueID, pRateName, pRateNameID, pRateDesc, pIsPackage, pCurrencySymbol, null);
        }
        
        /// <summary>
        /// The same eight values plus userState.
        /// </summary>
        public void UpdateChannelManagerRateInfo1Async(int pChannelPropertyID, int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol, object userState) {
            if ((this.UpdateChannelManagerRateInfo1OperationCompleted == null)) {
                this.UpdateChannelManagerRateInfo1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelManagerRateInfo1OperationCompleted);
            }
            // The operation name carries the trailing 1, so the SOAP action differs from the
            // seven-value form even though most arguments match.
            this.InvokeAsync("UpdateChannelManagerRateInfo1", new object[] {
                        pChannelPropertyID,
                        pChannelID,
                        pVenueID,
                        pRateName,
                        pRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol}, this.UpdateChannelManagerRateInfo1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for UpdateChannelManagerRateInfo1.
        /// </summary>
        private void OnUpdateChannelManagerRateInfo1OperationCompleted(object arg) {
            if ((this.UpdateChannelManagerRateInfo1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelManagerRateInfo1Completed(this, new UpdateChannelManagerRateInfo1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends only a base64 buffer and no separate IDs. Any channel or venue detail must be
        /// inside the buffer in whatever layout the service expects.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdateChannelManagerRateInfo2", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelManagerRateInfo2([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // The buffer is the single positional argument.
            object[] results = this.Invoke("UpdateChannelManagerRateInfo2", new object[] {
                        dataBuffer});
            // The boolean reply is the only result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form with a null userState.
        /// </summary>
        public void UpdateChannelManagerRateInfo2Async(byte[] dataBuffer) {
            this.UpdateChannelManagerRateInfo2Async(dataBuffer, null);
        }
        
        /// <summary>
        /// Passes the buffer reference into the argument array. As with the other uploads, its
        /// contents are read when the request is serialized.
        /// </summary>
        public void UpdateChannelManagerRateInfo2Async(byte[] dataBuffer, object userState) {
            if ((this.UpdateChannelManagerRateInfo2OperationCompleted == null)) {
                this.UpdateChannelManagerRateInfo2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelManagerRateInfo2OperationCompleted);
            }
            // Uses this operation's own name and cached callback.
            this.InvokeAsync("UpdateChannelManagerRateInfo2", new object[] {
                        dataBuffer}, this.UpdateChannelManagerRateInfo2OperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for UpdateChannelManagerRateInfo2.
        /// </summary>
        private void OnUpdateChannelManagerRateInfo2OperationCompleted(object arg) {
            if ((this.UpdateChannelManagerRateInfo2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelManagerRateInfo2Completed(this, new UpdateChannelManagerRateInfo2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        
        /// <summary>
        /// Removes channel management rates for one channel and venue pair. Only the two IDs are
        /// sent, and a boolean comes back.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/RemoveChannelManagementRates", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveChannelManagementRates(int pChannelID, int pVenueID) {
            // Two positional values, channel first. Swapping them compiles and serializes without
            // error, since both are int.
            object[] results = this.Invoke("RemoveChannelManagementRates", new object[] {
                        pChannelID,
                        pVenueID});
            // Index 0 holds the reply. The call sends no rate data, so the outcome comes back only
            // as this flag.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Short form that forwards both IDs with a null userState to the three-argument overload.
        /// </summary>
        public void RemoveChannelManagementRatesAsync(int pChannelID, int pVenueID) {
            this.RemoveChannelManagementRatesAsync(pChannelID, pVenueID, null);
        }
    }
}
