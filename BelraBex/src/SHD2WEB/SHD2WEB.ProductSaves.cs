#pragma warning disable 1591

namespace BelraBex.SHD2WEB {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    public partial class SHD2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SaveNewProductLead", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveNewProductLead(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // Invoke finds this method's metadata by the name string, so the string must match the
            // C# method name. It serializes the object[] entries by position against the parameter
            // list, reads AuthenticationHeaderValue at call time for the header, blocks until the
            // reply arrives, and raises a SoapException on a server fault rather than returning
            // false.
            object[] results = this.Invoke("SaveNewProductLead", new object[] {
                        pVenueID,
                        pProductCode});
            // A wrapped response holds one return element, so results carries it at index 0. The
            // cast unboxes it to bool, and a null there would throw NullReferenceException rather
            // than read as false.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveNewProductLeadAsync(int pVenueID, byte[] pProductCode) {
            // Forwards a null userState, so the Completed event reports UserState as null and
            // callers cannot tell overlapping SaveNewProductLead calls apart or cancel one by
            // token through CancelAsync.
            this.SaveNewProductLeadAsync(pVenueID, pProductCode, null);
        }
        
        /// <remarks/>
        public void SaveNewProductLeadAsync(int pVenueID, byte[] pProductCode, object userState) {
            // The completion delegate is built on the first async call and kept in the field, so
            // later calls reuse one delegate instead of allocating a new one each time.
            if ((this.SaveNewProductLeadOperationCompleted == null)) {
                this.SaveNewProductLeadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveNewProductLeadOperationCompleted);
            }
            // The same name string lets InvokeAsync reuse the blocking method's SoapHeader and
            // SoapDocumentMethod settings, so the async request also carries the authentication
            // header. The call returns at once, and the delegate runs when the reply or error
            // arrives.
            this.InvokeAsync("SaveNewProductLead", new object[] {
                        pVenueID,
                        pProductCode}, this.SaveNewProductLeadOperationCompleted, userState);
        }
        
        /// <summary>
        /// The base class posts this callback through the SynchronizationContext captured when
        /// InvokeAsync was called, so a call started on a UI thread raises
        /// SaveNewProductLeadCompleted on that thread.
        /// </summary>
        private void OnSaveNewProductLeadOperationCompleted(object arg) {
            // With no subscriber at completion time, the result and any Error are dropped without
            // notice. A handler attached after the call starts but before it finishes is still
            // raised.
            if ((this.SaveNewProductLeadCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState pass through unchanged, so a failed call
                // still raises the event with Error set instead of throwing on this thread.
                this.SaveNewProductLeadCompleted(this, new SaveNewProductLeadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/UpdateProducts", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateProducts(int ClientID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // pProductCode goes as base64 text inside its element, so the bytes 0x01, 0x02, 0x03
            // travel as "AQID". ClientID comes first because the serializer maps array entries to
            // parameters by position, and reordering this array without changing the signature
            // would put values under the wrong element names.
            object[] results = this.Invoke("UpdateProducts", new object[] {
                        ClientID,
                        pProductCode});
            // The bool is whatever the service sent back; the proxy adds no check of its own and
            // only unboxes results[0].
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateProductsAsync(int ClientID, byte[] pProductCode) {
            // A null userState is passed here as well; use the three-argument overload when
            // replies must be matched to their requests.
            this.UpdateProductsAsync(ClientID, pProductCode, null);
        }
        
        /// <remarks/>
        public void UpdateProductsAsync(int ClientID, byte[] pProductCode, object userState) {
            // The delegate is created once per instance and reused by every later
            // UpdateProductsAsync call.
            if ((this.UpdateProductsOperationCompleted == null)) {
                this.UpdateProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateProductsOperationCompleted);
            }
            // Argument order must match the blocking UpdateProducts signature, because both paths
            // are serialized from that method's parameter list.
            this.InvokeAsync("UpdateProducts", new object[] {
                        ClientID,
                        pProductCode}, this.UpdateProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised on the captured context once the UpdateProducts request completes, fails or is
        /// cancelled.
        /// </summary>
        private void OnUpdateProductsOperationCompleted(object arg) {
            // No subscriber means the outcome is discarded, including any exception carried in
            // Error.
            if ((this.UpdateProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed arguments wrap the raw Results array, and the four values are copied
                // as they arrived from the base class.
                this.UpdateProductsCompleted(this, new UpdateProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/UpdateProductLeads", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateProductLeads(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // Sends pVenueID and pProductCode as elements named after the C# parameters, so
            // renaming either parameter changes the XML the service receives.
            object[] results = this.Invoke("UpdateProductLeads", new object[] {
                        pVenueID,
                        pProductCode});
            // Single wrapped return value, unboxed from index 0 as for the other bool operations.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateProductLeadsAsync(int pVenueID, byte[] pProductCode) {
            // Overload without a token; UserState on the completion event will be null.
            this.UpdateProductLeadsAsync(pVenueID, pProductCode, null);
        }
        
        /// <remarks/>
        public void UpdateProductLeadsAsync(int pVenueID, byte[] pProductCode, object userState) {
            // Lazily created, one delegate per proxy instance, shared by all
            // UpdateProductLeadsAsync calls.
            if ((this.UpdateProductLeadsOperationCompleted == null)) {
                this.UpdateProductLeadsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateProductLeadsOperationCompleted);
            }
            // Passes the same two values in the same order as the blocking UpdateProductLeads
            // call.
            this.InvokeAsync("UpdateProductLeads", new object[] {
                        pVenueID,
                        pProductCode}, this.UpdateProductLeadsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs on the context captured by InvokeAsync and forwards the outcome to
        /// UpdateProductLeadsCompleted subscribers.
        /// </summary>
        private void OnUpdateProductLeadsOperationCompleted(object arg) {
            if ((this.UpdateProductLeadsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A cancelled call also arrives here, with Cancelled set, so handlers should check
                // Error and Cancelled before reading the result.
                this.UpdateProductLeadsCompleted(this, new UpdateProductLeadsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/UpdateAllowedDevices", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateAllowedDevices(int ClientID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // The byte array is sent under the element name pProductCode because that is the C#
            // parameter name; ClientID goes first, matching the signature order.
            object[] results = this.Invoke("UpdateAllowedDevices", new object[] {
                        ClientID,
                        pProductCode});
            // The reply's single boolean element is unboxed from results[0].
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateAllowedDevicesAsync(int ClientID, byte[] pProductCode) {
            // Forwards with a null userState.
            this.UpdateAllowedDevicesAsync(ClientID, pProductCode, null);
        }
        
        /// <remarks/>
        public void UpdateAllowedDevicesAsync(int ClientID, byte[] pProductCode, object userState) {
            // The delegate is created on first use and then reused.
            if ((this.UpdateAllowedDevicesOperationCompleted == null)) {
                this.UpdateAllowedDevicesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateAllowedDevicesOperationCompleted);
            }
            // Same operation name and argument order as the blocking call, so the same header and
            // SOAPAction settings apply.
            this.InvokeAsync("UpdateAllowedDevices", new object[] {
                        ClientID,
                        pProductCode}, this.UpdateAllowedDevicesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion callback for UpdateAllowedDevicesAsync, posted through the caller's
        /// synchronization context.
        /// </summary>
        private void OnUpdateAllowedDevicesOperationCompleted(object arg) {
            if ((this.UpdateAllowedDevicesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The event arguments keep Error and Cancelled, so a transport or SOAP fault
                // surfaces here instead of being thrown.
                this.UpdateAllowedDevicesCompleted(this, new UpdateAllowedDevicesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/DeleteProducts", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProducts(int ClientID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // This method has no SoapHeader attribute, so the request carries no authentication
            // header even when AuthenticationHeaderValue is set. Adding the attribute changes what
            // reaches the service for both the blocking and async paths.
            object[] results = this.Invoke("DeleteProducts", new object[] {
                        ClientID,
                        pProductCode});
            // The result is unboxed from the single response element; a SOAP fault never gets here
            // because Invoke throws first.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteProductsAsync(int ClientID, byte[] pProductCode) {
            // Null userState forward to the full overload.
            this.DeleteProductsAsync(ClientID, pProductCode, null);
        }
        
        /// <remarks/>
        public void DeleteProductsAsync(int ClientID, byte[] pProductCode, object userState) {
            // The delegate is built once and cached in the field for every later
            // DeleteProductsAsync call.
            if ((this.DeleteProductsOperationCompleted == null)) {
                this.DeleteProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProductsOperationCompleted);
            }
            // The async path shares the blocking method's metadata, so it also sends no
            // authentication header.
            this.InvokeAsync("DeleteProducts", new object[] {
                        ClientID,
                        pProductCode}, this.DeleteProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler invoked when the DeleteProducts request ends, on the context captured at start.
        /// </summary>
        private void OnDeleteProductsOperationCompleted(object arg) {
            if ((this.DeleteProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the base class's results so subscribers get Error, Cancelled and UserState
                // alongside the reply.
                this.DeleteProductsCompleted(this, new DeleteProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/DeleteSHDProducts", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteSHDProducts([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductsList) {
            // The only argument is pProductsList, wrapped in a one-element array. Like the other
            // Delete calls it has no SoapHeader attribute, unlike UpdateSHDProducts, which sends
            // the header with a parameter of the same name.
            object[] results = this.Invoke("DeleteSHDProducts", new object[] {
                        pProductsList});
            // The single bool reply is unboxed from index 0.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteSHDProductsAsync(byte[] pProductsList) {
            // Forwards with a null userState.
            this.DeleteSHDProductsAsync(pProductsList, null);
        }
        
        /// <remarks/>
        public void DeleteSHDProductsAsync(byte[] pProductsList, object userState) {
            // The completion delegate is created lazily and kept for reuse.
            if ((this.DeleteSHDProductsOperationCompleted == null)) {
                this.DeleteSHDProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSHDProductsOperationCompleted);
            }
            // One-element argument array, matching the single parameter of the blocking method.
            this.InvokeAsync("DeleteSHDProducts", new object[] {
                        pProductsList}, this.DeleteSHDProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Posted back on the captured context once DeleteSHDProducts finishes.
        /// </summary>
        private void OnDeleteSHDProductsOperationCompleted(object arg) {
            if ((this.DeleteSHDProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises DeleteSHDProductsCompleted only when subscribed; otherwise the outcome is
                // lost.
                this.DeleteSHDProductsCompleted(this, new DeleteSHDProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/DeleteProspectProducts", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProspectProducts(int ProspectID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // The element is named ProspectID, with no p prefix, so it is a different name on the
            // wire from pProspectID in ConvertProspect. No authentication header is sent here.
            object[] results = this.Invoke("DeleteProspectProducts", new object[] {
                        ProspectID,
                        pProductCode});
            // Unboxes the single returned bool.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteProspectProductsAsync(int ProspectID, byte[] pProductCode) {
            // Forward without a user token.
            this.DeleteProspectProductsAsync(ProspectID, pProductCode, null);
        }
        
        /// <remarks/>
        public void DeleteProspectProductsAsync(int ProspectID, byte[] pProductCode, object userState) {
            // The delegate is created on first use and reused afterwards.
            if ((this.DeleteProspectProductsOperationCompleted == null)) {
                this.DeleteProspectProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProspectProductsOperationCompleted);
            }
            // The same argument order as the blocking DeleteProspectProducts.
            this.InvokeAsync("DeleteProspectProducts", new object[] {
                        ProspectID,
                        pProductCode}, this.DeleteProspectProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs through the synchronization context captured when DeleteProspectProductsAsync was
        /// called.
        /// </summary>
        private void OnDeleteProspectProductsOperationCompleted(object arg) {
            if ((this.DeleteProspectProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Carries Results, Error, Cancelled and UserState into the typed arguments
                // unchanged.
                this.DeleteProspectProductsCompleted(this, new DeleteProspectProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/DeleteProductLeads", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProductLeads(int VenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // The first element is named VenueID, whereas SaveNewProductLead and
            // UpdateProductLeads send pVenueID, so the requests differ in element names as well as
            // operation. This call also sends no authentication header.
            object[] results = this.Invoke("DeleteProductLeads", new object[] {
                        VenueID,
                        pProductCode});
            // The single response value, unboxed as bool.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteProductLeadsAsync(int VenueID, byte[] pProductCode) {
            // Null userState forward.
            this.DeleteProductLeadsAsync(VenueID, pProductCode, null);
        }
        
        /// <remarks/>
        public void DeleteProductLeadsAsync(int VenueID, byte[] pProductCode, object userState) {
            // The completion delegate is cached in the field after the first call.
            if ((this.DeleteProductLeadsOperationCompleted == null)) {
                this.DeleteProductLeadsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProductLeadsOperationCompleted);
            }
            // Argument order follows the blocking method's parameters, VenueID then pProductCode.
            this.InvokeAsync("DeleteProductLeads", new object[] {
                        VenueID,
                        pProductCode}, this.DeleteProductLeadsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler for DeleteProductLeadsAsync completion, invoked on the captured context.
        /// </summary>
        private void OnDeleteProductLeadsOperationCompleted(object arg) {
            if ((this.DeleteProductLeadsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the completion data to DeleteProductLeadsCompleted subscribers.
                this.DeleteProductLeadsCompleted(this, new DeleteProductLeadsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SaveCreatedProduct", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveCreatedProduct([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductCode) {
            // The SoapHeader attribute returns with this method, so AuthenticationHeaderValue is
            // sent with the single pProductCode payload.
            object[] results = this.Invoke("SaveCreatedProduct", new object[] {
                        pProductCode});
            // Unboxes the returned bool from results[0].
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveCreatedProductAsync(byte[] pProductCode) {
            // Forwards with a null userState.
            this.SaveCreatedProductAsync(pProductCode, null);
        }
        
        /// <remarks/>
        public void SaveCreatedProductAsync(byte[] pProductCode, object userState) {
            // One delegate per instance, created lazily.
            if ((this.SaveCreatedProductOperationCompleted == null)) {
                this.SaveCreatedProductOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveCreatedProductOperationCompleted);
            }
            // The single payload in a one-element array, as in the blocking call.
            this.InvokeAsync("SaveCreatedProduct", new object[] {
                        pProductCode}, this.SaveCreatedProductOperationCompleted, userState);
        }
        
        /// <summary>
        /// Posted back on the caller's captured context when SaveCreatedProduct completes.
        /// </summary>
        private void OnSaveCreatedProductOperationCompleted(object arg) {
            if ((this.SaveCreatedProductCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Subscribers get the outcome, including Error when the request failed.
                this.SaveCreatedProductCompleted(this, new SaveCreatedProductCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/UpdateSHDProducts", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateSHDProducts([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductsList) {
            // Sends pProductsList with the authentication header. DeleteSHDProducts takes a
            // parameter of the same name but sends no header.
            object[] results = this.Invoke("UpdateSHDProducts", new object[] {
                        pProductsList});
            // Single bool reply unboxed from index 0.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateSHDProductsAsync(byte[] pProductsList) {
            // Null-token forward to the full overload.
            this.UpdateSHDProductsAsync(pProductsList, null);
        }
        
        /// <remarks/>
        public void UpdateSHDProductsAsync(byte[] pProductsList, object userState) {
            // The delegate is created on first use and reused afterwards.
            if ((this.UpdateSHDProductsOperationCompleted == null)) {
                this.UpdateSHDProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSHDProductsOperationCompleted);
            }
            // The same operation name as the blocking method, so the header and SOAPAction
            // settings match.
            this.InvokeAsync("UpdateSHDProducts", new object[] {
                        pProductsList}, this.UpdateSHDProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion callback for UpdateSHDProductsAsync on the captured context.
        /// </summary>
        private void OnUpdateSHDProductsOperationCompleted(object arg) {
            if ((this.UpdateSHDProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raised only when a handler is attached at completion time.
                this.UpdateSHDProductsCompleted(this, new UpdateSHDProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SaveClient", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveClient([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pClient) {
            // The whole client payload goes as one base64Binary element, pClient, with the
            // authentication header.
            object[] results = this.Invoke("SaveClient", new object[] {
                        pClient});
            // Unboxes the returned bool.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveClientAsync(byte[] pClient) {
            // Forwards with a null userState.
            this.SaveClientAsync(pClient, null);
        }
        
        /// <remarks/>
        public void SaveClientAsync(byte[] pClient, object userState) {
            // The delegate is built once and cached.
            if ((this.SaveClientOperationCompleted == null)) {
                this.SaveClientOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveClientOperationCompleted);
            }
            // One-element argument array matching the blocking SaveClient signature.
            this.InvokeAsync("SaveClient", new object[] {
                        pClient}, this.SaveClientOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs on the captured context when the SaveClient request ends.
        /// </summary>
        private void OnSaveClientOperationCompleted(object arg) {
            if ((this.SaveClientCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes Results, Error, Cancelled and UserState to SaveClientCompleted
                // subscribers.
                this.SaveClientCompleted(this, new SaveClientCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/ConvertProspect", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ConvertProspect(int pProspectID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pClient) {
            // pProspectID is sent before pClient, so the service receives the prospect id and the
            // client payload as two elements in that order.
            object[] results = this.Invoke("ConvertProspect", new object[] {
                        pProspectID,
                        pClient});
            // The single bool reply is unboxed from index 0.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void ConvertProspectAsync(int pProspectID, byte[] pClient) {
            // Null-token forward.
            this.ConvertProspectAsync(pProspectID, pClient, null);
        }
        
        /// <remarks/>
        public void ConvertProspectAsync(int pProspectID, byte[] pClient, object userState) {
            // Lazily created completion delegate, reused for later ConvertProspectAsync calls.
            if ((this.ConvertProspectOperationCompleted == null)) {
                this.ConvertProspectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertProspectOperationCompleted);
            }
            // The same two values, in the same order, as the blocking ConvertProspect.
            this.InvokeAsync("ConvertProspect", new object[] {
                        pProspectID,
                        pClient}, this.ConvertProspectOperationCompleted, userState);
        }
        
        /// <summary>
        /// Posted through the synchronization context captured at InvokeAsync.
        /// </summary>
        private void OnConvertProspectOperationCompleted(object arg) {
            if ((this.ConvertProspectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Delivers the outcome to ConvertProspectCompleted handlers, Error included.
                this.ConvertProspectCompleted(this, new ConvertProspectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SaveProspect", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveProspect([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProspect) {
            // Sends the prospect payload as one base64Binary element with the authentication
            // header.
            object[] results = this.Invoke("SaveProspect", new object[] {
                        pProspect});
            // Unboxes the single returned bool.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveProspectAsync(byte[] pProspect) {
            // Forwards with a null userState.
            this.SaveProspectAsync(pProspect, null);
        }
        
        /// <remarks/>
        public void SaveProspectAsync(byte[] pProspect, object userState) {
            // The delegate is created once per instance.
            if ((this.SaveProspectOperationCompleted == null)) {
                this.SaveProspectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveProspectOperationCompleted);
            }
            // One-element argument array, as in SaveProspect.
            this.InvokeAsync("SaveProspect", new object[] {
                        pProspect}, this.SaveProspectOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion callback for SaveProspectAsync.
        /// </summary>
        private void OnSaveProspectOperationCompleted(object arg) {
            if ((this.SaveProspectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raised only when subscribed, with the base class's completion data copied as is.
                this.SaveProspectCompleted(this, new SaveProspectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SaveRemark", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveRemark([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pRemarks) {
            // SaveRemark and SaveProspectRemarks both send an element named pRemarks, so the
            // requests differ only in operation name and SOAPAction.
            object[] results = this.Invoke("SaveRemark", new object[] {
                        pRemarks});
            // Single bool reply unboxed from index 0.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveRemarkAsync(byte[] pRemarks) {
            // Null-token forward.
            this.SaveRemarkAsync(pRemarks, null);
        }
        
        /// <remarks/>
        public void SaveRemarkAsync(byte[] pRemarks, object userState) {
            // The delegate is cached after the first async call.
            if ((this.SaveRemarkOperationCompleted == null)) {
                this.SaveRemarkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveRemarkOperationCompleted);
            }
            // Same operation name and argument as the blocking SaveRemark.
            this.InvokeAsync("SaveRemark", new object[] {
                        pRemarks}, this.SaveRemarkOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs on the captured context once SaveRemark finishes.
        /// </summary>
        private void OnSaveRemarkOperationCompleted(object arg) {
            if ((this.SaveRemarkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards Results, Error, Cancelled and UserState unchanged.
                this.SaveRemarkCompleted(this, new SaveRemarkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SaveProspectRemarks", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveProspectRemarks([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pRemarks) {
            // Sends pRemarks under the SaveProspectRemarks operation, with the authentication
            // header.
            object[] results = this.Invoke("SaveProspectRemarks", new object[] {
                        pRemarks});
            // Unboxes the returned bool.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveProspectRemarksAsync(byte[] pRemarks) {
            // Forwards with a null userState.
            this.SaveProspectRemarksAsync(pRemarks, null);
        }
        
        /// <remarks/>
        public void SaveProspectRemarksAsync(byte[] pRemarks, object userState) {
            // The completion delegate is created lazily.
            if ((this.SaveProspectRemarksOperationCompleted == null)) {
                this.SaveProspectRemarksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveProspectRemarksOperationCompleted);
            }
            // One-element argument array matching the blocking method.
            this.InvokeAsync("SaveProspectRemarks", new object[] {
                        pRemarks}, this.SaveProspectRemarksOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion callback for SaveProspectRemarksAsync on the caller's context.
        /// </summary>
        private void OnSaveProspectRemarksOperationCompleted(object arg) {
            if ((this.SaveProspectRemarksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Delivers the outcome to SaveProspectRemarksCompleted subscribers.
                this.SaveProspectRemarksCompleted(this, new SaveProspectRemarksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/UpdateClientFromPMS", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateClientFromPMS(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface) {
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
            // The single bool reply is unboxed from index 0.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateClientFromPMSAsync(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface) {
            // Forwards all ten values plus a null userState.
            this.UpdateClientFromPMSAsync(VenueID, Rooms, VersionMajor, VersionMinor, VersionBuild, VersionRevision, Website, AllowSMSService, ActivateSurveyInterface, ActivateMajesticInterface, null);
        }
        
        /// <remarks/>
        public void UpdateClientFromPMSAsync(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, object userState) {
            // The delegate is built on first use and reused.
            if ((this.UpdateClientFromPMSOperationCompleted == null)) {
                this.UpdateClientFromPMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateClientFromPMSOperationCompleted);
            }
            // The same ten values in the same order as the blocking UpdateClientFromPMS, since
            // both are serialized from that method's parameter list.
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
        /// Runs on the captured context when UpdateClientFromPMS completes.
        /// </summary>
        private void OnUpdateClientFromPMSOperationCompleted(object arg) {
            // No subscriber means the result and any Error are dropped.
            if ((this.UpdateClientFromPMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Copies the completion data into the typed event arguments.
                this.UpdateClientFromPMSCompleted(this, new UpdateClientFromPMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/UpdateClientFromPMS1", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateClientFromPMS1(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, int pConfRooms, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductsList) {
            // A separate operation that extends UpdateClientFromPMS's ten values with pConfRooms
            // and a base64Binary pProductsList. It has its own SOAPAction, so both operations can
            // be called independently.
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
            // Unlike the other operations, the reply is a string. The cast is a reference cast, so
            // a null result passes through as null instead of throwing as a bool unbox would.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateClientFromPMS1Async(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, int pConfRooms, byte[] pProductsList) {
            // Forwards all twelve values with a null userState.
            this.UpdateClientFromPMS1Async(VenueID, Rooms, VersionMajor, VersionMinor, VersionBuild, VersionRevision, Website, AllowSMSService, ActivateSurveyInterface, ActivateMajesticInterface, pConfRooms, pProductsList, null);
        }
        
        /// <remarks/>
        public void UpdateClientFromPMS1Async(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, int pConfRooms, byte[] pProductsList, object userState) {
            // The completion delegate is created lazily and kept for reuse.
            if ((this.UpdateClientFromPMS1OperationCompleted == null)) {
                this.UpdateClientFromPMS1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateClientFromPMS1OperationCompleted);
            }
            // Twelve arguments in signature order; pConfRooms and pProductsList must stay last to
            // line up with the parameter list.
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
        /// Completion callback for UpdateClientFromPMS1Async, posted on the captured context.
        /// </summary>
        private void OnUpdateClientFromPMS1OperationCompleted(object arg) {
            if ((this.UpdateClientFromPMS1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed arguments receive the raw Results, whose first entry is the string
                // reply, along with Error, Cancelled and UserState.
                this.UpdateClientFromPMS1Completed(this, new UpdateClientFromPMS1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}

#pragma warning restore 1591
