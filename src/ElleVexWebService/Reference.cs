namespace MileLio.InterfacesShopping.ElleVexWebService{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="WSLocales", ConfigurationName="ElleVexWebService.WSVentasCertificadasSoapPort")]
    public interface WSVentasCertificadasSoapPort {
        
        [System.ServiceModel.OperationContractAttribute(Action="WSLocalesaction/AWSVENTASCERTIFICADAS.Execute", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ExecuteResponse Execute(ExecuteRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WSVentasCertificadas.Execute", WrapperNamespace="WSLocales", IsWrapped=true)]
    public partial class ExecuteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=0)]
        public string Mensaje1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=1)]
        public string Usuario;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=2)]
        public string Clave;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=3)]
        public string Firmadigital;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=4)]
        public string Respuesta;
        
        public ExecuteRequest() {
        }
        
        public ExecuteRequest(string Mensaje1, string Usuario, string Clave, string Firmadigital, string Respuesta) {
            this.Mensaje1 = Mensaje1;
            this.Usuario = Usuario;
            this.Clave = Clave;
            this.Firmadigital = Firmadigital;
            this.Respuesta = Respuesta;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WSVentasCertificadas.ExecuteResponse", WrapperNamespace="WSLocales", IsWrapped=true)]
    public partial class ExecuteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=0)]
        public string Usuario;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=1)]
        public string Clave;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=2)]
        public string Firmadigital;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=3)]
        public string Retorno;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WSLocales", Order=4)]
        public string Respuesta;
        
        public ExecuteResponse() {
        }
        
        public ExecuteResponse(string Usuario, string Clave, string Firmadigital, string Retorno, string Respuesta) {
            this.Usuario = Usuario;
            this.Clave = Clave;
            this.Firmadigital = Firmadigital;
            this.Retorno = Retorno;
            this.Respuesta = Respuesta;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class WSVentasCertificadasSoapPortClient : System.ServiceModel.ClientBase<WSVentasCertificadasSoapPort>, WSVentasCertificadasSoapPort {
        
        public WSVentasCertificadasSoapPortClient() {
        }
        
        public WSVentasCertificadasSoapPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WSVentasCertificadasSoapPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSVentasCertificadasSoapPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSVentasCertificadasSoapPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExecuteResponse WSVentasCertificadasSoapPort.Execute(ExecuteRequest request) {
            return base.Channel.Execute(request);
        }
        
        public string Execute(string Mensaje1, ref string Usuario, ref string Clave, ref string Firmadigital, ref string Respuesta) {
            ExecuteRequest inValue = new ExecuteRequest();
            inValue.Mensaje1 = Mensaje1;
            inValue.Usuario = Usuario;
            inValue.Clave = Clave;
            inValue.Firmadigital = Firmadigital;
            inValue.Respuesta = Respuesta;
            ExecuteResponse retVal = ((WSVentasCertificadasSoapPort)(this)).Execute(inValue);
            Usuario = retVal.Usuario;
            Clave = retVal.Clave;
            Firmadigital = retVal.Firmadigital;
            Respuesta = retVal.Respuesta;
            return retVal.Retorno;
        }
    }
}
