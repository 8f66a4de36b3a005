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
}
