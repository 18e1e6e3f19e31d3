/*
 * Contract for a drawable, updateable component that shows a message with extra parameters.
 */
using Microsoft.Xna.Framework;

namespace GarveLin.Norvitra.Awesome
{
	interface IMessageDisplay : IDrawable, IUpdateable
	{
		void ShowMessage(string message, params object[] parameters);
	}
}
