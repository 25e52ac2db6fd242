// 替身：医保中心 ActiveX 控件 chsinterfaceyn 的互操作类型，只含 Axchsdll 调用的成员
namespace chsinterfaceyn
{
    public enum TxActiveFormBorderStyle { afbNone, afbSingle, afbSunken, afbRaised }

    public enum TxPrintScale { poNone, poProportional, poPrintToFit }

    public enum TxPopupMode { pmNone, pmAuto, pmExplicit }

    public interface Ichsdll
    {
        bool Visible { get; set; }
        bool AutoScroll { get; set; }
        bool AutoSize { get; set; }
        TxActiveFormBorderStyle AxBorderStyle { get; set; }
        string Caption { get; set; }
        uint Color { get; set; }
        stdole.IFontDisp Font { get; }
        void let_Font(stdole.IFontDisp font);
        bool KeyPreview { get; set; }
        int PixelsPerInch { get; set; }
        TxPrintScale PrintScale { get; set; }
        bool Scaled { get; set; }
        bool Active { get; }
        bool DropTarget { get; set; }
        string HelpFile { get; set; }
        TxPopupMode PopupMode { get; set; }
        bool ScreenSnap { get; set; }
        int SnapBuffer { get; set; }
        bool DockSite { get; set; }
        bool DoubleBuffered { get; set; }
        bool AlignDisabled { get; }
        bool MouseInClient { get; }
        int VisibleDockClientCount { get; }
        bool ParentDoubleBuffered { get; set; }
        bool UseDockManager { get; set; }
        bool Enabled { get; set; }
        int ExplicitLeft { get; }
        int ExplicitTop { get; }
        int ExplicitWidth { get; }
        int ExplicitHeight { get; }
        bool AlignWithMargins { get; set; }
        bool ParentCustomHint { get; set; }
        string Init(string fixmedins_code, string infosyscode, string infosyssign, string url);
        string BusinessHandle(string fixmedins_code, string infosyscode, string infosyssign, string inputData);
        string ModifyCardPWD(string fixmedins_code, string infosyscode, string infosyssign, string inputData);
        string DownloadFile(string fixmedins_code, string infosyscode, string infosyssign, string inputData);
        string UploadFile(string fixmedins_code, string infosyscode, string infosyssign, string fileName, string inputData);
        void SetDir(string str);
        string BusinessHandleW(string fixmedins_code, string infosyscode, string infosyssign, string inputData);
    }

    /// <summary>
    /// 控件的十个事件
    /// </summary>
    public interface IchsdllEvents
    {
        void OnActivate();
        void OnClick();
        void OnCreate();
        void OnDblClick();
        void OnDestroy();
        void OnDeactivate();
        void OnKeyPress(ref short key);
        void OnMouseEnter();
        void OnMouseLeave();
        void OnPaint();
    }
}
