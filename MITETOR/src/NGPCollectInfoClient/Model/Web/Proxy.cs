namespace MITETOR.NGPCollectInfoClient.Model.Web {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    public delegate void UploadCollectedInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
