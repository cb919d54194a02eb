using System.Xml.Serialization;

namespace MileLio.InterfacesShopping.BraraRenWebService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = @"http://nodum.com.uy/soap/schemas/forms/v1.3/wsDeclaVtas/RESP")]
    public class entradaWsDeclaVtas : object, System.ComponentModel.INotifyPropertyChanged
    {
        private entradaWsDeclaVtasGeneral generalField;

        /// <remarks/>
        public entradaWsDeclaVtasGeneral General
        {
            get
            {
                return this.generalField;
            }
            set
            {
                this.generalField = value;
                this.RaisePropertyChanged("General");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = @"http://nodum.com.uy/soap/schemas/forms/v1.3/wsDeclaVtas/RESP")]
    public class entradaWsDeclaVtasGeneral : object, System.ComponentModel.INotifyPropertyChanged
    {
        private entradaWsDeclaVtasGeneralCab cabField;

        private entradaWsDeclaVtasGeneralDet[] detField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public entradaWsDeclaVtasGeneralCab Cab
        {
            get
            {
                return this.cabField;
            }
            set
            {
                this.cabField = value;
                this.RaisePropertyChanged("Cab");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Det", Order = 1)]
        public entradaWsDeclaVtasGeneralDet[] Det
        {
            get
            {
                return this.detField;
            }
            set
            {
                this.detField = value;
                this.RaisePropertyChanged("Det");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = @"http://nodum.com.uy/soap/schemas/forms/v1.3/wsDeclaVtas/RESP")]
    public class entradaWsDeclaVtasGeneralCab : object, System.ComponentModel.INotifyPropertyChanged
    {
        private string numeroRUTField;

        private string codigoEmpresaField;

        private int numeroContratoField;

        private string codigoCanalField;

        private string cajaField;

        private int identificadorSecuencialField;

        private int codigoCFEField;

        private int numeroCFEField;

        private string serieCFEField;

        private string monedaCFEField;

        private string fechaEmisionCFEField;

        private string numeroIDCFEField;

        private string nombreIDCFEField;

        private string telefonoIDCFEField;

        private double importeTotalCFEField;

        private double impuestosCFEField;

        private string valorVariable1Field;

        private string valorVariable2Field;

        private string codigoPromocionField;

        /// <remarks/>
        public string NumeroRUT
        {
            get
            {
                return this.numeroRUTField;
            }
            set
            {
                this.numeroRUTField = value;
                this.RaisePropertyChanged("NumeroRUT");
            }
        }

        /// <remarks/>
        public string CodigoEmpresa
        {
            get
            {
                return this.codigoEmpresaField;
            }
            set
            {
                this.codigoEmpresaField = value;
                this.RaisePropertyChanged("CodigoEmpresa");
            }
        }

        /// <remarks/>
        public int NumeroContrato
        {
            get
            {
                return this.numeroContratoField;
            }
            set
            {
                this.numeroContratoField = value;
                this.RaisePropertyChanged("NumeroContrato");
            }
        }

        /// <remarks/>
        public string CodigoCanal
        {
            get
            {
                return this.codigoCanalField;
            }
            set
            {
                this.codigoCanalField = value;
                this.RaisePropertyChanged("CodigoCanal");
            }
        }

        /// <remarks/>
        public string Caja
        {
            get
            {
                return this.cajaField;
            }
            set
            {
                this.cajaField = value;
                this.RaisePropertyChanged("Caja");
            }
        }

        /// <remarks/>
        public int IdentificadorSecuencial
        {
            get
            {
                return this.identificadorSecuencialField;
            }
            set
            {
                this.identificadorSecuencialField = value;
                this.RaisePropertyChanged("IdentificadorSecuencial");
            }
        }

        /// <remarks/>
        public int CodigoCFE
        {
            get
            {
                return this.codigoCFEField;
            }
            set
            {
                this.codigoCFEField = value;
                this.RaisePropertyChanged("CodigoCFE");
            }
        }

        /// <remarks/>
        public int NumeroCFE
        {
            get
            {
                return this.numeroCFEField;
            }
            set
            {
                this.numeroCFEField = value;
                this.RaisePropertyChanged("NumeroCFE");
            }
        }

        /// <remarks/>
        public string SerieCFE
        {
            get
            {
                return this.serieCFEField;
            }
            set
            {
                this.serieCFEField = value;
                this.RaisePropertyChanged("SerieCFE");
            }
        }

        /// <remarks/>
        public string MonedaCFE
        {
            get
            {
                return this.monedaCFEField;
            }
            set
            {
                this.monedaCFEField = value;
                this.RaisePropertyChanged("MonedaCFE");
            }
        }

        /// <remarks/>
        public string FechaEmisionCFE
        {
            get
            {
                return this.fechaEmisionCFEField;
            }
            set
            {
                this.fechaEmisionCFEField = value;
                this.RaisePropertyChanged("FechaEmisionCFE");
            }
        }

        /// <remarks/>
        public string NumeroIDCFE
        {
            get
            {
                return this.numeroIDCFEField;
            }
            set
            {
                this.numeroIDCFEField = value;
                this.RaisePropertyChanged("NumeroIDCFE");
            }
        }

        /// <remarks/>
        public string NombreIDCFE
        {
            get
            {
                return this.nombreIDCFEField;
            }
            set
            {
                this.nombreIDCFEField = value;
                this.RaisePropertyChanged("NombreIDCFE");
            }
        }

        /// <remarks/>
        public string TelefonoIDCFE
        {
            get
            {
                return this.telefonoIDCFEField;
            }
            set
            {
                this.telefonoIDCFEField = value;
                this.RaisePropertyChanged("TelefonoIDCFE");
            }
        }

        /// <remarks/>
        public double ImporteTotalCFE
        {
            get
            {
                return this.importeTotalCFEField;
            }
            set
            {
                this.importeTotalCFEField = value;
                this.RaisePropertyChanged("ImporteTotalCFE");
            }
        }

        /// <remarks/>
        public double ImpuestosCFE
        {
            get
            {
                return this.impuestosCFEField;
            }
            set
            {
                this.impuestosCFEField = value;
                this.RaisePropertyChanged("ImpuestosCFE");
            }
        }

        /// <remarks/>
        public string ValorVariable1
        {
            get
            {
                return this.valorVariable1Field;
            }
            set
            {
                this.valorVariable1Field = value;
                this.RaisePropertyChanged("ValorVariable1");
            }
        }

        /// <remarks/>
        public string ValorVariable2
        {
            get
            {
                return this.valorVariable2Field;
            }
            set
            {
                this.valorVariable2Field = value;
                this.RaisePropertyChanged("ValorVariable2");
            }
        }

        /// <remarks/>
        public string CodigoPromocion
        {
            get
            {
                return this.codigoPromocionField;
            }
            set
            {
                this.codigoPromocionField = value;
                this.RaisePropertyChanged("CodigoPromocion");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = @"http://nodum.com.uy/soap/schemas/forms/v1.3/wsDeclaVtas/RESP")]
    public class entradaWsDeclaVtasGeneralDet : object, System.ComponentModel.INotifyPropertyChanged
    {
        private string codigoRubroField;

        private string codigoMedioPagoField;

        private int cantidadCuotasField;

        private double importeField;

        /// <remarks/>
        public string CodigoRubro
        {
            get
            {
                return this.codigoRubroField;
            }
            set
            {
                this.codigoRubroField = value;
                this.RaisePropertyChanged("CodigoRubro");
            }
        }

        /// <remarks/>
        public string CodigoMedioPago
        {
            get
            {
                return this.codigoMedioPagoField;
            }
            set
            {
                this.codigoMedioPagoField = value;
                this.RaisePropertyChanged("CodigoMedioPago");
            }
        }

        /// <remarks/>
        public int CantidadCuotas
        {
            get
            {
                return this.cantidadCuotasField;
            }
            set
            {
                this.cantidadCuotasField = value;
                this.RaisePropertyChanged("CantidadCuotas");
            }
        }

        /// <remarks/>
        public double Importe
        {
            get
            {
                return this.importeField;
            }
            set
            {
                this.importeField = value;
                this.RaisePropertyChanged("Importe");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
