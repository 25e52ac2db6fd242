/*
 * Bridges the control's event interface to the Axchsdll wrapper. Each callback re-raises the
 * matching event on the parent, with the parent as sender and empty arguments. Key press is the
 * exception: it passes a mutable argument object so that handlers can change the key before it
 * returns to the control.
 */
using System;

namespace Axchsinterfaceyn
{
	/// <summary>
	/// Receives the control's events and forwards each to the matching RaiseOn method of the wrapper.
	/// </summary>
	public class AxchsdllEventMulticaster : chsinterfaceyn.IchsdllEvents
	{
		private Axchsdll parent;

		public AxchsdllEventMulticaster(Axchsdll parent)
		{
			this.parent = parent;
		}

		public virtual void OnActivate()
		{
			parent.RaiseOnOnActivate(parent, EventArgs.Empty);
		}

		public virtual void OnClick()
		{
			parent.RaiseOnOnClick(parent, EventArgs.Empty);
		}

		public virtual void OnCreate()
		{
			parent.RaiseOnOnCreate(parent, EventArgs.Empty);
		}

		public virtual void OnDblClick()
		{
			parent.RaiseOnOnDblClick(parent, EventArgs.Empty);
		}

		public virtual void OnDestroy()
		{
			parent.RaiseOnOnDestroy(parent, EventArgs.Empty);
		}

		public virtual void OnDeactivate()
		{
			parent.RaiseOnOnDeactivate(parent, EventArgs.Empty);
		}

		public virtual void OnKeyPress(ref short key)
		{
			IchsdllEvents_OnKeyPressEvent e = new IchsdllEvents_OnKeyPressEvent(key);
			parent.RaiseOnOnKeyPress(parent, e);
			// Copying e.key back into the ref parameter is what lets a handler's change reach the
			// control; without this step, any edit to the argument would be lost.
			key = e.key;
		}

		public virtual void OnMouseEnter()
		{
			parent.RaiseOnOnMouseEnter(parent, EventArgs.Empty);
		}

		public virtual void OnMouseLeave()
		{
			parent.RaiseOnOnMouseLeave(parent, EventArgs.Empty);
		}

		public virtual void OnPaint()
		{
			parent.RaiseOnOnPaint(parent, EventArgs.Empty);
		}
	}
}
