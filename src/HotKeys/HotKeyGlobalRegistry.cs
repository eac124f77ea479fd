namespace Jalbebex.Common.WPF.HotKeys
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Jalbebex.Common.Infrastructure.HotKeys;

    /// <summary>
    /// Регистратор глобальных горячих клавиш
    /// </summary>
    public class HotKeyGlobalRegistry
    {
        /// <summary>
        /// Клавиши с модификатором для навигации по областям меню. Пример - Ctrl+1
        /// </summary>
        public static ModifierKeys MainNavigationRegionModfiers = ModifierKeys.Control;

        /// <summary>
        /// Клавиши с модификатором для выполнения глобальных команд. Пример - Ctrl+Alt+S
        /// </summary>
        public static ModifierKeys MainCommandsModifiers = ModifierKeys.Alt | ModifierKeys.Control;

        /// <summary>
        /// Словарь с горячими клавишами
        /// </summary>
        private readonly Dictionary<Key, IHasHotKey> _hotKeys = new Dictionary<Key, IHasHotKey>();


        /// <summary>
        /// Регистрация списка горячих клавиш
        /// </summary>
        /// <param name="hotKeys">Список с горячими клавишами, которые будут регистрироваться</param>
        public void RegisterHotKeys(IEnumerable<object> hotKeys)
        {
            // Objects that are not IHasHotKey, or are not global, are skipped without notice.
            foreach (var component in hotKeys.Where(c => (c as IHasHotKey)?.IsGlobalHotKey == true).Cast<IHasHotKey>())
            {
                RegisterHotKey(component);
            }
        }

        /// <summary>
        /// Регистрация горячей клавиши
        /// </summary>
        /// <param name="hotKey">Горячая клавиша</param>
        public void RegisterHotKey(IHasHotKey hotKey)
        {
            // Hot keys are keyed by Key alone. The first registration for a key wins and later
            // ones are dropped, even if they use other modifiers.
            if (!_hotKeys.Keys.Contains(hotKey.HotKey))
            {
                _hotKeys.Add(hotKey.HotKey, hotKey);
            }
        }

        /// <summary>
        /// Выполняет действие для горячей клавиши, которая была нажата
        /// </summary>
        /// <param name="key">Клавиша</param>
        public void ProcessHotKey(Key key)
        {
            // Unregistered keys are ignored.
            if (_hotKeys.ContainsKey(key))
            {
                var hotKey = _hotKeys[key];
                // Modifiers are read at the moment the key is processed. With a null modifier list
                // the action never runs.
                if (hotKey.HotKeyModifierKeys != null &&
                    hotKey.HotKeyModifierKeys.Contains(Keyboard.Modifiers))
                {
                    // A null action makes the key a no-op.
                    hotKey.HotKeyAction?.Invoke();
                }
            }
        }
    }
}
