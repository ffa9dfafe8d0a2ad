/*
 * Declares a delegate type for callbacks that take a list of TTagItem objects.
 */
using System.Collections.Generic;

namespace ID3TagEditLite
{
    public delegate void MainViewRedrawHandler(List<TTagItem> tags);
}
