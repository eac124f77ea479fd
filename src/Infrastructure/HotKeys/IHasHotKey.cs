using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Jalbebex.Common.Infrastructure.HotKeys
{
    /// <summary>
    /// A command with a hot key: the key, the modifier combinations that trigger it and the action.
    /// </summary>
    public interface IHasHotKey
    {
        bool IsGlobalHotKey { get; }

        Key HotKey { get; }

        IEnumerable<ModifierKeys> HotKeyModifierKeys { get; }

        Action HotKeyAction { get; }
    }
}
