/*
 * Exposes remote SOAP operations as methods of a client proxy, each in a blocking form and an
 * event-based asynchronous form. The blocking method passes its arguments, in declared order, to
 * the base Invoke, which sends a wrapped literal SOAP request and returns the response parts,
 * element 0 being the result. The asynchronous pair sends the same array through InvokeAsync with
 * a completion callback built once per instance and kept in a field, which later raises the
 * matching completed event. Most operations attach the AuthenticationHeaderValue member as a SOAP
 * header; the four delete operations do not.
 */
#pragma warning disable 1591

namespace JalvaVel.SHD2WEB {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class SHD2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Blocking call for SaveNewProductLead. The SOAP header attribute makes the proxy read the
        /// member named AuthenticationHeaderValue and write its value into the request's header
        /// block; because that name is a string, renaming the member fails only at runtime. The
        /// wrapped literal style nests both arguments inside one element named after the operation,
        /// and the byte array is written as base64 text, so its contents pass through this class
        /// unread.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SaveNewProductLead", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveNewProductLead(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // Invoke finds the operation's metadata by this name and maps the array to the
            // parameters by position, so the order here must match the signature. A SOAP fault
            // comes back as a thrown SoapException, not as a false result.
            object[] results = this.Invoke("SaveNewProductLead", new object[] {
                        pVenueID,
                        pProductCode});
            // The response is deserialized using the declared return type, so element 0 is a boxed
            // bool that is unboxed here.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts the asynchronous call with a null user state, so the completed event reports
        /// UserState as null.
        /// </summary>
        public void SaveNewProductLeadAsync(int pVenueID, byte[] pProductCode) {
            this.SaveNewProductLeadAsync(pVenueID, pProductCode, null);
        }
        
        /// <summary>
        /// Starts the operation without blocking; the caller gets no return value, and the outcome
        /// arrives later through SaveNewProductLeadCompleted.
        /// </summary>
        public void SaveNewProductLeadAsync(int pVenueID, byte[] pProductCode, object userState) {
            // The callback delegate is built on the first asynchronous call and reused by every
            // later one on this instance, so all calls share one SendOrPostCallback bound to the
            // private handler below.
            if ((this.SaveNewProductLeadOperationCompleted == null)) {
                this.SaveNewProductLeadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveNewProductLeadOperationCompleted);
            }
            // InvokeAsync sends the same positional array as the blocking form and, when the
            // exchange ends, passes an InvokeCompletedEventArgs to the stored callback. A non-null
            // userState tells overlapping calls apart and is handed back unchanged; errors are
            // captured into the event args instead of being thrown here.
            this.InvokeAsync("SaveNewProductLead", new object[] {
                        pVenueID,
                        pProductCode}, this.SaveNewProductLeadOperationCompleted, userState);
        }
        
        /// <summary>
        /// The base class posts this through the synchronization context that was current when
        /// InvokeAsync was called, so a UI caller receives the event on its own thread.
        /// </summary>
        private void OnSaveNewProductLeadOperationCompleted(object arg) {
            // With no subscriber, the outcome, including any error, is dropped without notice,
            // since nothing else observes it.
            if ((this.SaveNewProductLeadCompleted != null)) {
                // The base class supplies InvokeCompletedEventArgs for this callback, so the cast
                // only restores the static type.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are forwarded unchanged with this client
                // as sender; a failed call shows up in Error, so handlers must check it before
                // reading Results.
                this.SaveNewProductLeadCompleted(this, new SaveNewProductLeadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking UpdateProducts call. It takes ClientID as its integer argument but otherwise
        /// has the lead save's shape: the same authentication header, wrapped literal request and
        /// base64 payload.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/UpdateProducts", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateProducts(int ClientID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // The order, ClientID and then the bytes, mirrors the parameter list and must stay in
            // step with it.
            object[] results = this.Invoke("UpdateProducts", new object[] {
                        ClientID,
                        pProductCode});
            // The service's boolean reply is returned directly; transport or fault errors arrive
            // as exceptions from Invoke, never as false.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts UpdateProducts with no user state.
        /// </summary>
        public void UpdateProductsAsync(int ClientID, byte[] pProductCode) {
            this.UpdateProductsAsync(ClientID, pProductCode, null);
        }
        
        /// <summary>
        /// Asynchronous UpdateProducts; its outcome is reported through UpdateProductsCompleted.
        /// </summary>
        public void UpdateProductsAsync(int ClientID, byte[] pProductCode, object userState) {
            // This callback field is separate from those of the other operations, so each
            // completed event is raised only for its own operation.
            if ((this.UpdateProductsOperationCompleted == null)) {
                this.UpdateProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateProductsOperationCompleted);
            }
            // The stored callback is passed on each call, so all pending UpdateProducts calls on
            // this instance finish through one handler and are told apart by userState.
            this.InvokeAsync("UpdateProducts", new object[] {
                        ClientID,
                        pProductCode}, this.UpdateProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Private handler, reached through the callback field after an UpdateProducts exchange
        /// ends.
        /// </summary>
        private void OnUpdateProductsOperationCompleted(object arg) {
            // Checking for subscribers first avoids invoking a null delegate when nobody listens.
            if ((this.UpdateProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Rewraps the base outcome in UpdateProductsCompletedEventArgs before raising the
                // event.
                this.UpdateProductsCompleted(this, new UpdateProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking UpdateProductLeads call. It takes the same venue identifier and base64 pair as
        /// SaveNewProductLead and sends the same header, differing only in the operation name and
        /// SOAP action that route the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/UpdateProductLeads", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateProductLeads(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // The string selects the operation metadata, so it must match the method name exactly;
            // a mismatch is found only when the call runs.
            object[] results = this.Invoke("UpdateProductLeads", new object[] {
                        pVenueID,
                        pProductCode});
            // Unboxes the service's boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards to the three-argument overload with userState set to null.
        /// </summary>
        public void UpdateProductLeadsAsync(int pVenueID, byte[] pProductCode) {
            this.UpdateProductLeadsAsync(pVenueID, pProductCode, null);
        }
        
        /// <summary>
        /// Event-based UpdateProductLeads; control returns before the reply arrives.
        /// </summary>
        public void UpdateProductLeadsAsync(int pVenueID, byte[] pProductCode, object userState) {
            // Builds the per-instance callback on first use only.
            if ((this.UpdateProductLeadsOperationCompleted == null)) {
                this.UpdateProductLeadsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateProductLeadsOperationCompleted);
            }
            // The array has the same order as the blocking form, pVenueID and then pProductCode.
            this.InvokeAsync("UpdateProductLeads", new object[] {
                        pVenueID,
                        pProductCode}, this.UpdateProductLeadsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Translates the base completion into the UpdateProductLeadsCompleted event.
        /// </summary>
        private void OnUpdateProductLeadsOperationCompleted(object arg) {
            // No subscriber means the result is discarded.
            if ((this.UpdateProductLeadsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the four outcome values through unchanged.
                this.UpdateProductLeadsCompleted(this, new UpdateProductLeadsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking UpdateAllowedDevices call. Like UpdateProducts, it pairs ClientID with a byte
        /// array that is still named pProductCode, and it carries the authentication header.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/UpdateAllowedDevices", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateAllowedDevices(int ClientID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // Positional arguments, ClientID first, matching the declared parameter order.
            object[] results = this.Invoke("UpdateAllowedDevices", new object[] {
                        ClientID,
                        pProductCode});
            // The boolean result is unboxed from the first response part.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts UpdateAllowedDevices without a user state.
        /// </summary>
        public void UpdateAllowedDevicesAsync(int ClientID, byte[] pProductCode) {
            this.UpdateAllowedDevicesAsync(ClientID, pProductCode, null);
        }
        
        /// <summary>
        /// Asynchronous UpdateAllowedDevices, completed through its own event.
        /// </summary>
        public void UpdateAllowedDevicesAsync(int ClientID, byte[] pProductCode, object userState) {
            // Lazy creation of the shared completion delegate for this operation.
            if ((this.UpdateAllowedDevicesOperationCompleted == null)) {
                this.UpdateAllowedDevicesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateAllowedDevicesOperationCompleted);
            }
            // The same two values in the same order as the blocking call, plus the stored callback
            // and the caller's state.
            this.InvokeAsync("UpdateAllowedDevices", new object[] {
                        ClientID,
                        pProductCode}, this.UpdateAllowedDevicesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when an UpdateAllowedDevices exchange finishes.
        /// </summary>
        private void OnUpdateAllowedDevicesOperationCompleted(object arg) {
            // Skips all work when UpdateAllowedDevicesCompleted has no handlers.
            if ((this.UpdateAllowedDevicesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises the event with the outcome copied into
                // UpdateAllowedDevicesCompletedEventArgs.
                this.UpdateAllowedDevicesCompleted(this, new UpdateAllowedDevicesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking DeleteProducts call. Unlike the save and update operations above, it has no
        /// SOAP header attribute, so the AuthenticationHeaderValue member is not written into this
        /// request even when it is set.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/DeleteProducts", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProducts(int ClientID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // ClientID and then the base64 bytes, in parameter order.
            object[] results = this.Invoke("DeleteProducts", new object[] {
                        ClientID,
                        pProductCode});
            // Returns the service's boolean answer; exceptions from Invoke propagate unchanged.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload with null user state.
        /// </summary>
        public void DeleteProductsAsync(int ClientID, byte[] pProductCode) {
            this.DeleteProductsAsync(ClientID, pProductCode, null);
        }
        
        /// <summary>
        /// Asynchronous DeleteProducts; like the blocking form, it sends no authentication header.
        /// </summary>
        public void DeleteProductsAsync(int ClientID, byte[] pProductCode, object userState) {
            // Creates the DeleteProducts callback once and keeps it for reuse.
            if ((this.DeleteProductsOperationCompleted == null)) {
                this.DeleteProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProductsOperationCompleted);
            }
            // Queues the request with the stored callback; the result comes back through
            // DeleteProductsCompleted.
            this.InvokeAsync("DeleteProducts", new object[] {
                        ClientID,
                        pProductCode}, this.DeleteProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for DeleteProducts calls.
        /// </summary>
        private void OnDeleteProductsOperationCompleted(object arg) {
            // Without subscribers, nothing is raised and any error goes unobserved.
            if ((this.DeleteProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards results, error, cancellation flag and user state in the operation's own
                // event args.
                this.DeleteProductsCompleted(this, new DeleteProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking DeleteSHDProducts call that takes only a byte array, so the wrapped request
        /// holds a single base64 element; like the other deletes, it sends no authentication
        /// header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/DeleteSHDProducts", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteSHDProducts([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductsList) {
            // Even a single argument has to be passed in an object array, because Invoke takes
            // parameters that way.
            object[] results = this.Invoke("DeleteSHDProducts", new object[] {
                        pProductsList});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts DeleteSHDProducts with no user state.
        /// </summary>
        public void DeleteSHDProductsAsync(byte[] pProductsList) {
            this.DeleteSHDProductsAsync(pProductsList, null);
        }
        
        /// <summary>
        /// Asynchronous DeleteSHDProducts; pProductsList is its only payload.
        /// </summary>
        public void DeleteSHDProductsAsync(byte[] pProductsList, object userState) {
            // Builds the per-instance callback on the first asynchronous call.
            if ((this.DeleteSHDProductsOperationCompleted == null)) {
                this.DeleteSHDProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSHDProductsOperationCompleted);
            }
            // A one-element array, as in the blocking form, sent with the stored callback.
            this.InvokeAsync("DeleteSHDProducts", new object[] {
                        pProductsList}, this.DeleteSHDProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler for finished DeleteSHDProducts calls.
        /// </summary>
        private void OnDeleteSHDProductsOperationCompleted(object arg) {
            // Raises nothing when no one has subscribed.
            if ((this.DeleteSHDProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome in DeleteSHDProductsCompletedEventArgs.
                this.DeleteSHDProductsCompleted(this, new DeleteSHDProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking DeleteProspectProducts call keyed by ProspectID rather than a client or venue
        /// number; it has no header attribute, so no authentication header is sent.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/DeleteProspectProducts", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProspectProducts(int ProspectID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // ProspectID first, then the bytes, matching the signature.
            object[] results = this.Invoke("DeleteProspectProducts", new object[] {
                        ProspectID,
                        pProductCode});
            // The first response part is unboxed as the boolean result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload of the asynchronous form.
        /// </summary>
        public void DeleteProspectProductsAsync(int ProspectID, byte[] pProductCode) {
            this.DeleteProspectProductsAsync(ProspectID, pProductCode, null);
        }
        
        /// <summary>
        /// Asynchronous DeleteProspectProducts, reported through DeleteProspectProductsCompleted.
        /// </summary>
        public void DeleteProspectProductsAsync(int ProspectID, byte[] pProductCode, object userState) {
            // One callback per instance, created on demand.
            if ((this.DeleteProspectProductsOperationCompleted == null)) {
                this.DeleteProspectProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProspectProductsOperationCompleted);
            }
            // Sends the two values with the stored callback and caller state.
            this.InvokeAsync("DeleteProspectProducts", new object[] {
                        ProspectID,
                        pProductCode}, this.DeleteProspectProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for DeleteProspectProducts.
        /// </summary>
        private void OnDeleteProspectProductsOperationCompleted(object arg) {
            // Guards against raising an event with no handlers.
            if ((this.DeleteProspectProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the base outcome on unchanged.
                this.DeleteProspectProductsCompleted(this, new DeleteProspectProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking DeleteProductLeads call. It takes VenueID, without the p prefix used by the
        /// lead save and update, and, as the last of the four deletes, it also sends no
        /// authentication header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/DeleteProductLeads", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProductLeads(int VenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // Positional values, VenueID then pProductCode.
            object[] results = this.Invoke("DeleteProductLeads", new object[] {
                        VenueID,
                        pProductCode});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts DeleteProductLeads with no user state.
        /// </summary>
        public void DeleteProductLeadsAsync(int VenueID, byte[] pProductCode) {
            this.DeleteProductLeadsAsync(VenueID, pProductCode, null);
        }
        
        /// <summary>
        /// Asynchronous DeleteProductLeads; the reply arrives via its completed event.
        /// </summary>
        public void DeleteProductLeadsAsync(int VenueID, byte[] pProductCode, object userState) {
            // Lazily binds the completion delegate for this operation.
            if ((this.DeleteProductLeadsOperationCompleted == null)) {
                this.DeleteProductLeadsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProductLeadsOperationCompleted);
            }
            // The same array order as the blocking call.
            this.InvokeAsync("DeleteProductLeads", new object[] {
                        VenueID,
                        pProductCode}, this.DeleteProductLeadsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs after a DeleteProductLeads exchange ends.
        /// </summary>
        private void OnDeleteProductLeadsOperationCompleted(object arg) {
            // With no subscribers, the outcome is dropped.
            if ((this.DeleteProductLeadsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Rewraps the outcome as DeleteProductLeadsCompletedEventArgs.
                this.DeleteProductLeadsCompleted(this, new DeleteProductLeadsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking SaveCreatedProduct call with a single base64 argument. From here on, every
        /// operation carries the authentication header attribute again.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SaveCreatedProduct", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveCreatedProduct([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // One-element argument array for the single parameter.
            object[] results = this.Invoke("SaveCreatedProduct", new object[] {
                        pProductCode});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts SaveCreatedProduct with null user state.
        /// </summary>
        public void SaveCreatedProductAsync(byte[] pProductCode) {
            this.SaveCreatedProductAsync(pProductCode, null);
        }
        
        /// <summary>
        /// Asynchronous SaveCreatedProduct, completed through SaveCreatedProductCompleted.
        /// </summary>
        public void SaveCreatedProductAsync(byte[] pProductCode, object userState) {
            // Creates the callback only when the field is still null.
            if ((this.SaveCreatedProductOperationCompleted == null)) {
                this.SaveCreatedProductOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveCreatedProductOperationCompleted);
            }
            // Sends the single value with the stored callback.
            this.InvokeAsync("SaveCreatedProduct", new object[] {
                        pProductCode}, this.SaveCreatedProductOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler for finished SaveCreatedProduct calls.
        /// </summary>
        private void OnSaveCreatedProductOperationCompleted(object arg) {
            // Skips the event when nothing is subscribed.
            if ((this.SaveCreatedProductCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards all four outcome values.
                this.SaveCreatedProductCompleted(this, new SaveCreatedProductCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking UpdateSHDProducts call. It takes the same lone pProductsList as
        /// DeleteSHDProducts, but this update does send the authentication header, while that
        /// delete does not.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/UpdateSHDProducts", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateSHDProducts([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductsList) {
            // The single array element is the list bytes.
            object[] results = this.Invoke("UpdateSHDProducts", new object[] {
                        pProductsList});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload for UpdateSHDProducts.
        /// </summary>
        public void UpdateSHDProductsAsync(byte[] pProductsList) {
            this.UpdateSHDProductsAsync(pProductsList, null);
        }
        
        /// <summary>
        /// Asynchronous UpdateSHDProducts.
        /// </summary>
        public void UpdateSHDProductsAsync(byte[] pProductsList, object userState) {
            // Builds the per-instance callback the first time.
            if ((this.UpdateSHDProductsOperationCompleted == null)) {
                this.UpdateSHDProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSHDProductsOperationCompleted);
            }
            // Sends the list bytes with the stored callback and caller state.
            this.InvokeAsync("UpdateSHDProducts", new object[] {
                        pProductsList}, this.UpdateSHDProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for UpdateSHDProducts.
        /// </summary>
        private void OnUpdateSHDProductsOperationCompleted(object arg) {
            // No event is raised when there are no handlers.
            if ((this.UpdateSHDProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome in UpdateSHDProductsCompletedEventArgs.
                this.UpdateSHDProductsCompleted(this, new UpdateSHDProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking SaveClient call; the client record travels as a base64 byte array under the
        /// element name pClient.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SaveClient", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveClient([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pClient) {
            // A one-element array holding the client bytes.
            object[] results = this.Invoke("SaveClient", new object[] {
                        pClient});
            // Returns the unboxed boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts SaveClient with no user state.
        /// </summary>
        public void SaveClientAsync(byte[] pClient) {
            this.SaveClientAsync(pClient, null);
        }
        
        /// <summary>
        /// Asynchronous SaveClient.
        /// </summary>
        public void SaveClientAsync(byte[] pClient, object userState) {
            // Lazily creates the SaveClient completion callback.
            if ((this.SaveClientOperationCompleted == null)) {
                this.SaveClientOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveClientOperationCompleted);
            }
            // Queues the request with the stored callback.
            this.InvokeAsync("SaveClient", new object[] {
                        pClient}, this.SaveClientOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs after a SaveClient exchange ends.
        /// </summary>
        private void OnSaveClientOperationCompleted(object arg) {
            // Drops the outcome when nobody subscribes.
            if ((this.SaveClientCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises SaveClientCompleted with the copied outcome.
                this.SaveClientCompleted(this, new SaveClientCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking ConvertProspect call; it pairs an integer pProspectID with client bytes in the
        /// same base64 form that SaveClient uses.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/ConvertProspect", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ConvertProspect(int pProspectID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pClient) {
            // pProspectID first, then pClient; swapping them would not compile, since one is int
            // and one is byte array, but order still has to follow the signature.
            object[] results = this.Invoke("ConvertProspect", new object[] {
                        pProspectID,
                        pClient});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload for ConvertProspect.
        /// </summary>
        public void ConvertProspectAsync(int pProspectID, byte[] pClient) {
            this.ConvertProspectAsync(pProspectID, pClient, null);
        }
        
        /// <summary>
        /// Asynchronous ConvertProspect.
        /// </summary>
        public void ConvertProspectAsync(int pProspectID, byte[] pClient, object userState) {
            // Creates the callback once per instance.
            if ((this.ConvertProspectOperationCompleted == null)) {
                this.ConvertProspectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertProspectOperationCompleted);
            }
            // The same two values, then the stored callback and user state.
            this.InvokeAsync("ConvertProspect", new object[] {
                        pProspectID,
                        pClient}, this.ConvertProspectOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler for finished ConvertProspect calls.
        /// </summary>
        private void OnConvertProspectOperationCompleted(object arg) {
            // Guard against raising with no handlers.
            if ((this.ConvertProspectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome in ConvertProspectCompletedEventArgs.
                this.ConvertProspectCompleted(this, new ConvertProspectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking SaveProspect call with a single base64 record.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SaveProspect", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveProspect([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProspect) {
            // One-element argument array.
            object[] results = this.Invoke("SaveProspect", new object[] {
                        pProspect});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts SaveProspect with no user state.
        /// </summary>
        public void SaveProspectAsync(byte[] pProspect) {
            this.SaveProspectAsync(pProspect, null);
        }
        
        /// <summary>
        /// Asynchronous SaveProspect.
        /// </summary>
        public void SaveProspectAsync(byte[] pProspect, object userState) {
            // Builds the callback when it is first needed.
            if ((this.SaveProspectOperationCompleted == null)) {
                this.SaveProspectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveProspectOperationCompleted);
            }
            // Queues the single value with the stored callback.
            this.InvokeAsync("SaveProspect", new object[] {
                        pProspect}, this.SaveProspectOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for SaveProspect.
        /// </summary>
        private void OnSaveProspectOperationCompleted(object arg) {
            // Nothing is raised without subscribers.
            if ((this.SaveProspectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the outcome in SaveProspectCompletedEventArgs.
                this.SaveProspectCompleted(this, new SaveProspectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking SaveRemark call; the remarks travel as one base64 element named pRemarks.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SaveRemark", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveRemark([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pRemarks) {
            // One-element argument array for the remarks bytes.
            object[] results = this.Invoke("SaveRemark", new object[] {
                        pRemarks});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload for SaveRemark.
        /// </summary>
        public void SaveRemarkAsync(byte[] pRemarks) {
            this.SaveRemarkAsync(pRemarks, null);
        }
        
        /// <summary>
        /// Asynchronous SaveRemark.
        /// </summary>
        public void SaveRemarkAsync(byte[] pRemarks, object userState) {
            // Lazily binds the SaveRemark callback.
            if ((this.SaveRemarkOperationCompleted == null)) {
                this.SaveRemarkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveRemarkOperationCompleted);
            }
            // Sends the bytes with the stored callback.
            this.InvokeAsync("SaveRemark", new object[] {
                        pRemarks}, this.SaveRemarkOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs after a SaveRemark exchange ends.
        /// </summary>
        private void OnSaveRemarkOperationCompleted(object arg) {
            // Skips the event with no handlers.
            if ((this.SaveRemarkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises SaveRemarkCompleted with the copied outcome.
                this.SaveRemarkCompleted(this, new SaveRemarkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking SaveProspectRemarks call. Its parameter list is the same as SaveRemark's, so
        /// only the operation name and SOAP action decide which server operation receives the
        /// bytes.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SaveProspectRemarks", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveProspectRemarks([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pRemarks) {
            // The operation name here is what separates this call from SaveRemark, since the
            // arguments are identical.
            object[] results = this.Invoke("SaveProspectRemarks", new object[] {
                        pRemarks});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts SaveProspectRemarks without user state.
        /// </summary>
        public void SaveProspectRemarksAsync(byte[] pRemarks) {
            this.SaveProspectRemarksAsync(pRemarks, null);
        }
        
        /// <summary>
        /// Asynchronous SaveProspectRemarks.
        /// </summary>
        public void SaveProspectRemarksAsync(byte[] pRemarks, object userState) {
            // Creates this operation's callback on first use.
            if ((this.SaveProspectRemarksOperationCompleted == null)) {
                this.SaveProspectRemarksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveProspectRemarksOperationCompleted);
            }
            // Queues the remarks bytes with the stored callback.
            this.InvokeAsync("SaveProspectRemarks", new object[] {
                        pRemarks}, this.SaveProspectRemarksOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for SaveProspectRemarks.
        /// </summary>
        private void OnSaveProspectRemarksOperationCompleted(object arg) {
            // No subscribers means no event.
            if ((this.SaveProspectRemarksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome in SaveProspectRemarksCompletedEventArgs.
                this.SaveProspectRemarksCompleted(this, new SaveProspectRemarksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking UpdateClientFromPMS call with ten plain arguments and no byte array; each value
        /// becomes its own child element of the wrapped request, with ints and bools written as XML
        /// Schema text.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/UpdateClientFromPMS", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateClientFromPMS(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface) {
            // The ten values must stay in this exact order. Swapping two of the same type still
            // compiles but sends each value under the other's element name: passing VersionMinor
            // before VersionMajor turns version 3.1 into 1.3 on the server.
            object[] results = this.Invoke("UpdateClientFromPMS", new object[] {
                        VenueID,
                        Rooms,
                        VersionMajor,
                        VersionMinor,
                        VersionBuild,
                        VersionRevision,
                        Website,
                        AllowSMSService,
                        ActivateSurveyInterface,
                        ActivateMajesticInterface});
            // Unboxes the boolean reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards all ten values to the overload below with null user state.
        /// </summary>
        public void UpdateClientFromPMSAsync(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface) {
            this.UpdateClientFromPMSAsync(VenueID, Rooms, VersionMajor, VersionMinor, VersionBuild, VersionRevision, Website, AllowSMSService, ActivateSurveyInterface, ActivateMajesticInterface, null);
        }
        
        /// <summary>
        /// Asynchronous UpdateClientFromPMS; it takes the same ten values plus userState.
        /// </summary>
        public void UpdateClientFromPMSAsync(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, object userState) {
            // Builds the per-instance callback on first use.
            if ((this.UpdateClientFromPMSOperationCompleted == null)) {
                this.UpdateClientFromPMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateClientFromPMSOperationCompleted);
            }
            // The same ten-value order as the blocking call, then the stored callback and state.
            this.InvokeAsync("UpdateClientFromPMS", new object[] {
                        VenueID,
                        Rooms,
                        VersionMajor,
                        VersionMinor,
                        VersionBuild,
                        VersionRevision,
                        Website,
                        AllowSMSService,
                        ActivateSurveyInterface,
                        ActivateMajesticInterface}, this.UpdateClientFromPMSOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs after an UpdateClientFromPMS exchange ends.
        /// </summary>
        private void OnUpdateClientFromPMSOperationCompleted(object arg) {
            // The outcome is dropped when no handler is attached.
            if ((this.UpdateClientFromPMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises UpdateClientFromPMSCompleted with the copied outcome.
                this.UpdateClientFromPMSCompleted(this, new UpdateClientFromPMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking UpdateClientFromPMS1 call. It sends the ten values of UpdateClientFromPMS plus
        /// pConfRooms and a base64 pProductsList, and it returns a string instead of a bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/UpdateClientFromPMS1", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateClientFromPMS1(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, int pConfRooms, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductsList) {
            // Twelve positional values; pConfRooms and pProductsList come last, after the ten
            // shared with UpdateClientFromPMS, and all must follow the signature order.
            object[] results = this.Invoke("UpdateClientFromPMS1", new object[] {
                        VenueID,
                        Rooms,
                        VersionMajor,
                        VersionMinor,
                        VersionBuild,
                        VersionRevision,
                        Website,
                        AllowSMSService,
                        ActivateSurveyInterface,
                        ActivateMajesticInterface,
                        pConfRooms,
                        pProductsList});
            // This is the only operation in the class whose reply is cast to string, so a caller
            // moving over from UpdateClientFromPMS has to handle text instead of a flag.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards all twelve values with null user state.
        /// </summary>
        public void UpdateClientFromPMS1Async(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, int pConfRooms, byte[] pProductsList) {
            this.UpdateClientFromPMS1Async(VenueID, Rooms, VersionMajor, VersionMinor, VersionBuild, VersionRevision, Website, AllowSMSService, ActivateSurveyInterface, ActivateMajesticInterface, pConfRooms, pProductsList, null);
        }
        
        /// <summary>
        /// Asynchronous UpdateClientFromPMS1, taking twelve values plus userState.
        /// </summary>
        public void UpdateClientFromPMS1Async(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, int pConfRooms, byte[] pProductsList, object userState) {
            // Lazily creates the UpdateClientFromPMS1 callback.
            if ((this.UpdateClientFromPMS1OperationCompleted == null)) {
                this.UpdateClientFromPMS1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateClientFromPMS1OperationCompleted);
            }
            // The same twelve-value order as the blocking form, sent with the stored callback.
            this.InvokeAsync("UpdateClientFromPMS1", new object[] {
                        VenueID,
                        Rooms,
                        VersionMajor,
                        VersionMinor,
                        VersionBuild,
                        VersionRevision,
                        Website,
                        AllowSMSService,
                        ActivateSurveyInterface,
                        ActivateMajesticInterface,
                        pConfRooms,
                        pProductsList}, this.UpdateClientFromPMS1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler for finished UpdateClientFromPMS1 calls.
        /// </summary>
        private void OnUpdateClientFromPMS1OperationCompleted(object arg) {
            // Skips the event when nothing is subscribed.
            if ((this.UpdateClientFromPMS1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises UpdateClientFromPMS1Completed with the base outcome passed through
                // unchanged.
                this.UpdateClientFromPMS1Completed(this, new UpdateClientFromPMS1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}

#pragma warning restore 1591
