namespace FenveLin.QuestionLibrary.Market {
    using System.Data;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WS_MarketSoapClient : System.ServiceModel.ClientBase<FenveLin.QuestionLibrary.Market.WS_MarketSoap>, FenveLin.QuestionLibrary.Market.WS_MarketSoap {
        
        public WS_MarketSoapClient() {
        }
        
        public WS_MarketSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WS_MarketSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WS_MarketSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WS_MarketSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string HelloWorld() {
            return base.Channel.HelloWorld();
        }
        
        public object GetEvaluatingList(string CourseID) {
            return base.Channel.GetEvaluatingList(CourseID);
        }
        
        public object SetEvaluatingSave(string ChapterID, string QuestionID, string IsRight, string ChoiceID, string ActualTime, string WXID, string MyDoPaperId, int isHandle) {
            return base.Channel.SetEvaluatingSave(ChapterID, QuestionID, IsRight, ChoiceID, ActualTime, WXID, MyDoPaperId, isHandle);
        }
        
        public object MarketCollectTel(string Tel, string Name, string Source) {
            return base.Channel.MarketCollectTel(Tel, Name, Source);
        }
        
        public object MarketCollectTelUp(string Tel, string Name, string Source, string Subject) {
            return base.Channel.MarketCollectTelUp(Tel, Name, Source, Subject);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FenveLin.QuestionLibrary.Market.MarketResultInquirySaveResponse FenveLin.QuestionLibrary.Market.WS_MarketSoap.MarketResultInquirySave(FenveLin.QuestionLibrary.Market.MarketResultInquirySaveRequest request) {
            return base.Channel.MarketResultInquirySave(request);
        }
        
        public object MarketResultInquirySave(System.Data.DataSet[] ParamsList) {
            FenveLin.QuestionLibrary.Market.MarketResultInquirySaveRequest inValue = new FenveLin.QuestionLibrary.Market.MarketResultInquirySaveRequest();
            inValue.ParamsList = ParamsList;
            FenveLin.QuestionLibrary.Market.MarketResultInquirySaveResponse retVal = ((FenveLin.QuestionLibrary.Market.WS_MarketSoap)(this)).MarketResultInquirySave(inValue);
            return retVal.MarketResultInquirySaveResult;
        }
        
        public object ClickPage(string page, string sessionID, string type) {
            return base.Channel.ClickPage(page, sessionID, type);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="Market.WS_MarketSoap")]
    public interface WS_MarketSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string HelloWorld();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetEvaluatingList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        object GetEvaluatingList(string CourseID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetEvaluatingSave", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        object SetEvaluatingSave(string ChapterID, string QuestionID, string IsRight, string ChoiceID, string ActualTime, string WXID, string MyDoPaperId, int isHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MarketCollectTel", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        object MarketCollectTel(string Tel, string Name, string Source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MarketCollectTelUp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        object MarketCollectTelUp(string Tel, string Name, string Source, string Subject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MarketResultInquirySave", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        FenveLin.QuestionLibrary.Market.MarketResultInquirySaveResponse MarketResultInquirySave(FenveLin.QuestionLibrary.Market.MarketResultInquirySaveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ClickPage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        object ClickPage(string page, string sessionID, string type);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MarketResultInquirySave", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MarketResultInquirySaveRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataSet[] ParamsList;
        
        public MarketResultInquirySaveRequest() {
        }
        
        public MarketResultInquirySaveRequest(System.Data.DataSet[] ParamsList) {
            this.ParamsList = ParamsList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MarketResultInquirySaveResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MarketResultInquirySaveResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public object MarketResultInquirySaveResult;
        
        public MarketResultInquirySaveResponse() {
        }
        
        public MarketResultInquirySaveResponse(object MarketResultInquirySaveResult) {
            this.MarketResultInquirySaveResult = MarketResultInquirySaveResult;
        }
    }
}
