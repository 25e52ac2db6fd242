namespace Axchsinterfaceyn
{
	public delegate void IchsdllEvents_OnKeyPressEventHandler(object sender, IchsdllEvents_OnKeyPressEvent e);

	/// <summary>
	/// Carries the pressed key; a handler may change it before it goes back to the control.
	/// </summary>
	public class IchsdllEvents_OnKeyPressEvent
	{
		public short key;

		public IchsdllEvents_OnKeyPressEvent(short key)
		{
			this.key = key;
		}
	}
}
