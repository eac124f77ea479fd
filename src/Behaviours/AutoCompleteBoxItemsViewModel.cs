/*
 * Runs searches for an autocomplete box. BeginPopulating builds an operation from the query and
 * hands it to the task manager with OnComplete as the callback. OnComplete optionally transforms
 * the result, raises Populated with it and then stores it in Items. The delay and prefix-length
 * settings are plain properties, read by whatever attaches a box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalbebex.Common.Infrastructure.Operations;
using Jalbebex.Common.Mvvm.ViewModels;

namespace Jalbebex.Common.WPF.Behaviours
{
    public class AutoCompleteBoxItemsViewModel : ViewModel
    {
        private readonly ITaskManager _taskManager;
        private readonly Func<string, Operation<IEnumerable>> _operationBuilder;
        /// <summary>
        /// Optional step applied to each result before it is published. When null, the result is
        /// passed on as received.
        /// </summary>
        private readonly Func<IEnumerable, IEnumerable> _prePopulateBuilder;
        private IEnumerable _items;

        /// <summary>
        /// The minimum phrase length to fire off a search. Default = 2
        /// </summary>
        public int MinLettersToSearch { get; set; } = 2;

        /// <summary>
        /// The amount of time to delay before firing the search. Default = 500ms
        /// </summary>
        public int MinPopulateDelay { get; set; } = 500;

        public bool PopulateOnGotFocus { get; set; }

        public bool PopulateInitially { get; set; }

        public IEnumerable Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged();
            }
        }

        public AutoCompleteBoxItemsViewModel(ITaskManager taskManager,
            Func<string, Operation<IEnumerable>> operationBuilder, bool populateInitially = true,
            bool populateOnGotFocus = true, Func<IEnumerable, IEnumerable> prePopulateBuilder = null)
        {
            _taskManager = taskManager;
            _operationBuilder = operationBuilder;
            _prePopulateBuilder = prePopulateBuilder;
            PopulateInitially = populateInitially;
            PopulateOnGotFocus = populateOnGotFocus;
        }

        /// <summary>
        /// Provide the phrase to fire off a search upon.
        /// </summary>
        public void BeginPopulating(string query)
        {
            if (!string.IsNullOrEmpty(query))
                _taskManager.Execute(_operationBuilder(query), OnComplete);
        }

        #region Complete & Populated

        private void OnComplete(IEnumerable result)
        {
            if (_prePopulateBuilder != null)
            {
                result = _prePopulateBuilder(result);
            }

            // Subscribers receive the result before Items changes.
            OnPopulated(new AutoCompletePopulatedEventArgs(result));

            // Items keeps the result itself when it already is an IList<object>, and otherwise a
            // new list copy. A List<string> is not an IList<object>, so it is copied. A null
            // result leaves Items null.
            Items = (result as IList<object>) ?? result?.Cast<object>().ToList();
        }

        public event EventHandler<AutoCompletePopulatedEventArgs> Populated;

        /// <summary>
        /// Drops every Populated handler, whoever added it, leaving the event empty until the next
        /// subscription.
        /// </summary>
        public void ResetSubscriptions()
        {
            Populated = null;
        }

        protected virtual void OnPopulated(AutoCompletePopulatedEventArgs e)
        {
            Populated?.Invoke(this, e);
        }

        public class AutoCompletePopulatedEventArgs : EventArgs
        {
            public IEnumerable Result { get; }

            public AutoCompletePopulatedEventArgs(IEnumerable result)
            {
                Result = result;
            }
        }

        #endregion
    }
}
