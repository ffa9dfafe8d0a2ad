/*
 * Declares a parameterless delegate type whose callbacks return a boolean.
 */
using System.Windows.Forms;
namespace ID3TagEditLite
{
	public delegate bool WorkingHandler();
}
