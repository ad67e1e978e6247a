namespace RendaRen.Droid.WS {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void ExecScalar_CmdintCompletedEventHandler(object sender, ExecScalar_CmdintCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void ExecScalar_CmdstringCompletedEventHandler(object sender, ExecScalar_CmdstringCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void ExecScalar_CmdstringDizisiCompletedEventHandler(object sender, ExecScalar_CmdstringDizisiCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void ExecScalar_CmdKontrolluCompletedEventHandler(object sender, ExecScalar_CmdKontrolluCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void iOSPushMessageCompletedEventHandler(object sender, iOSPushMessageCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void AndroidPushMessageCompletedEventHandler(object sender, AndroidPushMessageCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void cmd_KayitOlCompletedEventHandler(object sender, cmd_KayitOlCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void cmd_HesapAktivasyonCompletedEventHandler(object sender, cmd_HesapAktivasyonCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void PushNotificationGonderCompletedEventHandler(object sender, PushNotificationGonderCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void PushNotificationGonderKullaniciKoduCompletedEventHandler(object sender, PushNotificationGonderKullaniciKoduCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void SifreUnuttumMailiGonderCompletedEventHandler(object sender, SifreUnuttumMailiGonderCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void OnayKoduMailiGonderCompletedEventHandler(object sender, OnayKoduMailiGonderCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "7.7.0.1868")]
    public delegate void IlanResimKaydetCompletedEventHandler(object sender, IlanResimKaydetCompletedEventArgs e);
}
