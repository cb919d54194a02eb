namespace MileLio.InterfacesShopping.BraraRenWebServiceCons{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://nodum.com.uy/soap/schemas/sim/v1.3/wsConsxRUT")]
    public partial class salidaR_wsConsxRUTR_GeneralR_Cab : object, System.ComponentModel.INotifyPropertyChanged {
        private string r_NumeroRUTField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string R_NumeroRUT {
            get {
                return this.r_NumeroRUTField;
            }
            set {
                this.r_NumeroRUTField = value;
                this.RaisePropertyChanged("R_NumeroRUT");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://nodum.com.uy/soap/schemas/sim/v1.3/wsConsxRUT")]
    public partial class salidaR_wsConsxRUTR_GeneralR_Det : object, System.ComponentModel.INotifyPropertyChanged {
        private string r_CodigoEmpresaField;
        private string r_NombreEmpresaField;
        private int r_NumerodeContratoField;
        private string r_DescripcioncontratoField;
        private string r_LocalesField;
        private string r_ModalidadPublicacionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string R_CodigoEmpresa {
            get {
                return this.r_CodigoEmpresaField;
            }
            set {
                this.r_CodigoEmpresaField = value;
                this.RaisePropertyChanged("R_CodigoEmpresa");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string R_NombreEmpresa {
            get {
                return this.r_NombreEmpresaField;
            }
            set {
                this.r_NombreEmpresaField = value;
                this.RaisePropertyChanged("R_NombreEmpresa");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public int R_NumerodeContrato {
            get {
                return this.r_NumerodeContratoField;
            }
            set {
                this.r_NumerodeContratoField = value;
                this.RaisePropertyChanged("R_NumerodeContrato");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string R_Descripcioncontrato {
            get {
                return this.r_DescripcioncontratoField;
            }
            set {
                this.r_DescripcioncontratoField = value;
                this.RaisePropertyChanged("R_Descripcioncontrato");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string R_Locales {
            get {
                return this.r_LocalesField;
            }
            set {
                this.r_LocalesField = value;
                this.RaisePropertyChanged("R_Locales");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string R_ModalidadPublicacion {
            get {
                return this.r_ModalidadPublicacionField;
            }
            set {
                this.r_ModalidadPublicacionField = value;
                this.RaisePropertyChanged("R_ModalidadPublicacion");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class simularRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nodum.com.uy/soap/schemas/sim/v1.3/wsConsxRUT", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("wsConsxRUT", IsNullable=false)]
        public entradaWsConsxRUT[] simular;
        
        public simularRequest() {
        }
        
        public simularRequest(entradaWsConsxRUT[] simular) {
            this.simular = simular;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class simularResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nodum.com.uy/soap/schemas/sim/v1.3/wsConsxRUT", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("R_wsConsxRUT", IsNullable=false)]
        public salidaR_wsConsxRUT[] simularReturn;
        
        public simularResponse() {
        }
        
        public simularResponse(salidaR_wsConsxRUT[] simularReturn) {
            this.simularReturn = simularReturn;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class wsConsxRUTPortTypeClient : System.ServiceModel.ClientBase<wsConsxRUTPortType>, wsConsxRUTPortType {
        
        public wsConsxRUTPortTypeClient() {
        }
        
        public wsConsxRUTPortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public wsConsxRUTPortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public wsConsxRUTPortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public wsConsxRUTPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        simularResponse wsConsxRUTPortType.simular(simularRequest request) {
            return base.Channel.simular(request);
        }
        
        public salidaR_wsConsxRUT[] simular(entradaWsConsxRUT[] simular1) {
            simularRequest inValue = new simularRequest();
            inValue.simular = simular1;
            simularResponse retVal = ((wsConsxRUTPortType)(this)).simular(inValue);
            return retVal.simularReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<simularResponse> wsConsxRUTPortType.simularAsync(simularRequest request) {
            return base.Channel.simularAsync(request);
        }
        
        public System.Threading.Tasks.Task<simularResponse> simularAsync(entradaWsConsxRUT[] simular) {
            simularRequest inValue = new simularRequest();
            inValue.simular = simular;
            return ((wsConsxRUTPortType)(this)).simularAsync(inValue);
        }
    }
}
