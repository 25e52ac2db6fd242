/*
 * Hosts a COM ActiveX control in a Windows Forms window and forwards properties, methods and
 * events between .NET callers and that control. AxHost creates the control from the class ID given
 * to the constructor. It then calls AttachInterfaces to cast the control to Ichsdll and store it
 * in ocx, and CreateSink to register an event multicaster on the control's IchsdllEvents
 * connection point. Every property and method except Font and Enabled checks ocx first and throws
 * InvalidActiveXStateException while it is null, so callers must wait until AxHost has attached
 * the control. The internal RaiseOn methods are the entry points that fire the public .NET events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Axchsinterfaceyn
{
	/// <summary>
	/// The class ID here and the string passed to the base constructor name the same COM class, so
	/// the two must be changed together.
	/// </summary>
	[AxHost.Clsid("{5209e1fc-1fd8-4dee-a25a-e843a906f95d}")]
	[DesignTimeVisible(true)]
	public class Axchsdll : AxHost
	{
		/// <summary>
		/// Typed view of the hosted control, set only by AttachInterfaces. It stays null before
		/// attachment or if the cast there fails, and every guarded member throws in that state.
		/// </summary>
		private chsinterfaceyn.Ichsdll ocx;

		/// <summary>
		/// Sink object handed to the control's connection point, built in CreateSink with a
		/// reference back to this host.
		/// </summary>
		private AxchsdllEventMulticaster eventMulticaster;

		/// <summary>
		/// Records the event connection so DetachSink can undo it; stays null if CreateSink failed
		/// before assigning it.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie;

		/// <summary>
		/// Each public event is fired only through its matching RaiseOn method below and does
		/// nothing while no handler is attached.
		/// </summary>
		public event EventHandler OnActivate;

		public event EventHandler OnClick;

		public event EventHandler OnCreate;

		public event EventHandler OnDblClick;

		public event EventHandler OnDestroy;

		public event EventHandler OnDeactivate;

		/// <summary>
		/// Uses its own delegate type instead of EventHandler, so subscribers receive an
		/// IchsdllEvents_OnKeyPressEvent object rather than plain EventArgs.
		/// </summary>
		public event IchsdllEvents_OnKeyPressEventHandler OnKeyPress;

		public event EventHandler OnMouseEnter;

		public event EventHandler OnMouseLeave;

		/// <summary>
		/// This event is separate from the host's inherited Paint event; handlers attached to Paint
		/// are not called through it.
		/// </summary>
		public event EventHandler OnPaint;

		/// <summary>
		/// Passes the class ID as a string without braces to AxHost, which creates the COM control
		/// from it.
		/// </summary>
		public Axchsdll()
			: base("5209e1fc-1fd8-4dee-a25a-e843a906f95d")
		{
		}

		/// <summary>
		/// Reads and writes the control's own Visible value, apart from the Visible the host
		/// inherits from Control. Hidden serialization keeps the designer from writing it into
		/// generated code, where the getter would throw if the control were not yet attached.
		/// </summary>
		[DispId(201)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual bool CtlVisible
		{
			get
			{
				// The null check turns an unattached control into InvalidActiveXStateException
				// naming the property and whether it was a get or a set, instead of a
				// NullReferenceException; every guarded member below follows this pattern.
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("CtlVisible", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.Visible;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("CtlVisible", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.Visible = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(202)]
		public virtual bool AutoScroll
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("AutoScroll", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.AutoScroll;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("AutoScroll", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.AutoScroll = value;
			}
		}

		/// <summary>
		/// Exposes the control's AutoSize value under another name, so it stays apart from the
		/// AutoSize the host inherits from Control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(203)]
		public virtual bool CtlAutoSize
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("CtlAutoSize", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.AutoSize;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("CtlAutoSize", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.AutoSize = value;
			}
		}

		/// <summary>
		/// Enum values pass straight through with no range check, so even an undefined
		/// TxActiveFormBorderStyle value reaches the control as is.
		/// </summary>
		[DispId(204)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual chsinterfaceyn.TxActiveFormBorderStyle AxBorderStyle
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("AxBorderStyle", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.AxBorderStyle;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("AxBorderStyle", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.AxBorderStyle = value;
			}
		}

		/// <summary>
		/// -518 is the standard OLE dispatch ID for the caption stock property; the other negative
		/// IDs in this class are also stock IDs, while the positive ones belong to the control's
		/// own interface.
		/// </summary>
		[DispId(-518)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string Caption
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("Caption", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.Caption;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("Caption", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.Caption = value;
			}
		}

		/// <summary>
		/// The control stores colours as OLE colour values, marked by ComAliasName as unsigned
		/// 32-bit. Both accessors convert through AxHost helpers, so callers work only with
		/// System.Drawing.Color.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(-501)]
		[ComAliasName("System.UInt32")]
		public virtual Color Color
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("Color", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				// Converted on every read, so nothing is cached here and each get asks the control
				// again.
				return AxHost.GetColorFromOleColor(ocx.Color);
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("Color", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.Color = AxHost.GetOleColorFromColor(value);
			}
		}

		/// <summary>
		/// Overrides the inherited Font and does not throw when the control is missing. Reads fall
		/// back to the host's own font, and writes always update the host but reach the control
		/// only when it is attached.
		/// </summary>
		[ComAliasName("stdole.IFontDisp")]
		[DispId(-512)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(true)]
		public override Font Font
		{
			get
			{
				// PropsValid is also required, so while AxHost reports its properties as not
				// valid, the host's font is returned rather than the control's.
				if (ocx != null && PropsValid())
				{
					return AxHost.GetFontFromIFont(ocx.Font);
				}
				return base.Font;
			}
			set
			{
				// Converted first: if GetIFontFromFont throws, base.Font is left unchanged and the
				// control is not touched.
				stdole.IFontDisp iFontDisp = (stdole.IFontDisp)AxHost.GetIFontFromFont(value);
				base.Font = value;
				// Without an attached control only the host keeps the new font.
				if (ocx != null)
				{
					ocx.let_Font(iFontDisp);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(205)]
		public virtual bool KeyPreview
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("KeyPreview", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.KeyPreview;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("KeyPreview", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.KeyPreview = value;
			}
		}

		[DispId(206)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int PixelsPerInch
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("PixelsPerInch", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.PixelsPerInch;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("PixelsPerInch", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.PixelsPerInch = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(207)]
		public virtual chsinterfaceyn.TxPrintScale PrintScale
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("PrintScale", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.PrintScale;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("PrintScale", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.PrintScale = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(208)]
		public virtual bool Scaled
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("Scaled", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.Scaled;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("Scaled", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.Scaled = value;
			}
		}

		/// <summary>
		/// Has only a get accessor, like AlignDisabled, MouseInClient, VisibleDockClientCount and
		/// the Explicit properties, so assigning it from .NET code does not compile.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(209)]
		public virtual bool Active
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("Active", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.Active;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(210)]
		public virtual bool DropTarget
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("DropTarget", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.DropTarget;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("DropTarget", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.DropTarget = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(211)]
		public virtual string HelpFile
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("HelpFile", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.HelpFile;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("HelpFile", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.HelpFile = value;
			}
		}

		[Browsable(false)]
		[DispId(212)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual chsinterfaceyn.TxPopupMode PopupMode
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("PopupMode", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.PopupMode;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("PopupMode", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.PopupMode = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(213)]
		public virtual bool ScreenSnap
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ScreenSnap", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ScreenSnap;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ScreenSnap", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.ScreenSnap = value;
			}
		}

		/// <summary>
		/// Any int, negative included, is forwarded without a range check.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(214)]
		public virtual int SnapBuffer
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("SnapBuffer", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.SnapBuffer;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("SnapBuffer", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.SnapBuffer = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(215)]
		public virtual bool DockSite
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("DockSite", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.DockSite;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("DockSite", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.DockSite = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(216)]
		public virtual bool DoubleBuffered
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("DoubleBuffered", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.DoubleBuffered;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("DoubleBuffered", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.DoubleBuffered = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(217)]
		public virtual bool AlignDisabled
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("AlignDisabled", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.AlignDisabled;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(218)]
		public virtual bool MouseInClient
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("MouseInClient", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.MouseInClient;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(219)]
		[Browsable(false)]
		public virtual int VisibleDockClientCount
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("VisibleDockClientCount", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.VisibleDockClientCount;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(220)]
		public virtual bool ParentDoubleBuffered
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ParentDoubleBuffered", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ParentDoubleBuffered;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ParentDoubleBuffered", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.ParentDoubleBuffered = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(221)]
		public virtual bool UseDockManager
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("UseDockManager", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.UseDockManager;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("UseDockManager", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.UseDockManager = value;
			}
		}

		/// <summary>
		/// Like Font, keeps working without the control. The getter falls back to base.Enabled, and
		/// the setter updates the host first and then mirrors the value to the control when ocx is
		/// set.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(-514)]
		[Browsable(false)]
		public override bool Enabled
		{
			get
			{
				if (ocx != null && PropsValid())
				{
					return ocx.Enabled;
				}
				return base.Enabled;
			}
			set
			{
				// Set on the host first, so the host window's state changes even when ocx is null
				// and the control-side call is skipped.
				base.Enabled = value;
				if (ocx != null)
				{
					ocx.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Read-only view of the control's value. This class does not copy it to or from the host's
		/// Left, and the same holds for ExplicitTop, ExplicitWidth and ExplicitHeight.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(222)]
		public virtual int ExplicitLeft
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ExplicitLeft", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ExplicitLeft;
			}
		}

		[DispId(223)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual int ExplicitTop
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ExplicitTop", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ExplicitTop;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(224)]
		public virtual int ExplicitWidth
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ExplicitWidth", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ExplicitWidth;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(225)]
		public virtual int ExplicitHeight
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ExplicitHeight", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ExplicitHeight;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(226)]
		public virtual bool AlignWithMargins
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("AlignWithMargins", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.AlignWithMargins;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("AlignWithMargins", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.AlignWithMargins = value;
			}
		}

		[DispId(227)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ParentCustomHint
		{
			get
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ParentCustomHint", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ParentCustomHint;
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("ParentCustomHint", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.ParentCustomHint = value;
			}
		}

		/// <summary>
		/// Forwards the four strings to the control unchanged and returns the string it gives back.
		/// The wrapper neither checks the arguments nor parses the result, and it throws before the
		/// control is attached.
		/// </summary>
		public virtual string Init(string fixmedins_code, string infosyscode, string infosyssign, string url)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("Init", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.Init(fixmedins_code, infosyscode, infosyssign, url);
		}

		/// <summary>
		/// Same pass-through pattern as Init, with inputData last. The call is synchronous, so the
		/// caller's thread waits until the control returns.
		/// </summary>
		public virtual string BusinessHandle(string fixmedins_code, string infosyscode, string infosyssign, string inputData)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("BusinessHandle", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.BusinessHandle(fixmedins_code, infosyscode, infosyssign, inputData);
		}

		public virtual string ModifyCardPWD(string fixmedins_code, string infosyscode, string infosyssign, string inputData)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("ModifyCardPWD", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ModifyCardPWD(fixmedins_code, infosyscode, infosyssign, inputData);
		}

		public virtual string DownloadFile(string fixmedins_code, string infosyscode, string infosyssign, string inputData)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("DownloadFile", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DownloadFile(fixmedins_code, infosyscode, infosyssign, inputData);
		}

		/// <summary>
		/// The only method with five parameters: fileName is forwarded between infosyssign and
		/// inputData in that order, so the argument order must match the control's interface.
		/// </summary>
		public virtual string UploadFile(string fixmedins_code, string infosyscode, string infosyssign, string fileName, string inputData)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("UploadFile", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.UploadFile(fixmedins_code, infosyscode, infosyssign, fileName, inputData);
		}

		/// <summary>
		/// The only method with no return value; the string is handed to the control as is.
		/// </summary>
		public virtual void SetDir(string str)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("SetDir", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SetDir(str);
		}

		/// <summary>
		/// Takes the same four arguments as BusinessHandle but calls a separate interface member;
		/// the wrapper itself treats the two alike.
		/// </summary>
		public virtual string BusinessHandleW(string fixmedins_code, string infosyscode, string infosyssign, string inputData)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("BusinessHandleW", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.BusinessHandleW(fixmedins_code, infosyscode, infosyssign, inputData);
		}

		/// <summary>
		/// AxHost calls this to connect events. If building the multicaster or the connection
		/// throws, the exception is discarded, no events are delivered, and cookie may remain null.
		/// </summary>
		protected override void CreateSink()
		{
			try
			{
				eventMulticaster = new AxchsdllEventMulticaster(this);
				// Registers the multicaster for the IchsdllEvents interface on ocx, so it relies
				// on ocx already being set by AttachInterfaces.
				cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(chsinterfaceyn.IchsdllEvents));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Undoes CreateSink. Any exception is discarded, including the one thrown when cookie is
		/// still null after a failed CreateSink, so teardown continues.
		/// </summary>
		protected override void DetachSink()
		{
			try
			{
				cookie.Disconnect();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Casts the object from GetOcx to Ichsdll and stores it in ocx. If the cast throws, ocx
		/// keeps its previous value, which is null on first use, and the guarded members throw from
		/// then on.
		/// </summary>
		protected override void AttachInterfaces()
		{
			try
			{
				ocx = (chsinterfaceyn.Ichsdll)GetOcx();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Fires OnActivate with the given sender and args, and does nothing when there are no
		/// subscribers. The other RaiseOn methods below follow the same pattern for their events.
		/// </summary>
		internal void RaiseOnOnActivate(object sender, EventArgs e)
		{
			if (OnActivate != null)
			{
				OnActivate(sender, e);
			}
		}

		internal void RaiseOnOnClick(object sender, EventArgs e)
		{
			if (OnClick != null)
			{
				OnClick(sender, e);
			}
		}

		internal void RaiseOnOnCreate(object sender, EventArgs e)
		{
			if (OnCreate != null)
			{
				OnCreate(sender, e);
			}
		}

		internal void RaiseOnOnDblClick(object sender, EventArgs e)
		{
			if (OnDblClick != null)
			{
				OnDblClick(sender, e);
			}
		}

		internal void RaiseOnOnDestroy(object sender, EventArgs e)
		{
			if (OnDestroy != null)
			{
				OnDestroy(sender, e);
			}
		}

		internal void RaiseOnOnDeactivate(object sender, EventArgs e)
		{
			if (OnDeactivate != null)
			{
				OnDeactivate(sender, e);
			}
		}

		/// <summary>
		/// Passes the IchsdllEvents_OnKeyPressEvent object through unchanged, so every handler sees
		/// the same instance.
		/// </summary>
		internal void RaiseOnOnKeyPress(object sender, IchsdllEvents_OnKeyPressEvent e)
		{
			if (OnKeyPress != null)
			{
				OnKeyPress(sender, e);
			}
		}

		internal void RaiseOnOnMouseEnter(object sender, EventArgs e)
		{
			if (OnMouseEnter != null)
			{
				OnMouseEnter(sender, e);
			}
		}

		internal void RaiseOnOnMouseLeave(object sender, EventArgs e)
		{
			if (OnMouseLeave != null)
			{
				OnMouseLeave(sender, e);
			}
		}

		/// <summary>
		/// Like the other RaiseOn methods, this runs its handlers on whatever thread calls it.
		/// </summary>
		internal void RaiseOnOnPaint(object sender, EventArgs e)
		{
			if (OnPaint != null)
			{
				OnPaint(sender, e);
			}
		}
	}
}
