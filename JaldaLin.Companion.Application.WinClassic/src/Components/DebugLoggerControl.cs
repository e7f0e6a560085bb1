/*
 * Shows recent debug log entries in a panel that holds a list view and a details text box.
 * EnsureControlCreatedUnsafe builds the controls once, subscribes to the DebugLogger's new-entry
 * event, and returns the same panel on later calls. Each new entry is moved to the UI context and
 * inserted at the top, and the list is cut to the newest ten. Selecting a row copies its message
 * into the details box. Disposing unsubscribes and disposes the controls, but only if they were
 * created.
 */
using JaldaLin.Companion.Services;
using JaldaLin.Multithreading;
using JaldaLin.Validations;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    internal class DebugLoggerControl : IDisposable
    {
        private readonly DebugLogger _logProvider;
        private readonly SynchronizationContextSwitcher _uiTaskDispatcher;
        private ListView _listView;
        private Panel _panel;
        private TextBox _detailsTextBox;
        /// <summary>
        /// Maximum number of rows kept; older rows are dropped from the bottom.
        /// </summary>
        private const int MaxDebugItemsDisplayed = 10;

        public DebugLoggerControl(DebugLogger logProvider, SynchronizationContextSwitcher uiTaskDispatcher)
        {
            Requires.NotNull(logProvider, nameof(logProvider));
            Requires.NotNull(uiTaskDispatcher, nameof(uiTaskDispatcher));

            _logProvider = logProvider;
            _uiTaskDispatcher = uiTaskDispatcher;
        }

        /// <summary>
        /// Until this is called no controls exist, and incoming log entries are not shown.
        /// </summary>
        public Control EnsureControlCreatedUnsafe()
        {
            if (_panel == null)
            {
                _listView = new ListView
                {
                    Dock = DockStyle.Fill,
                    Name = "Debug log list",
                    View = View.Details,
                    FullRowSelect = true,
                    GridLines = true,
                    Scrollable = true,
                    HeaderStyle = ColumnHeaderStyle.Clickable,
                };
                _listView.Columns.Add("Date", "Date", 100);
                _listView.Columns.Add("Type", "Type", 100);
                // This Message column is sub-item index 2, which ListViewSelectedItemChanged reads
                // back.
                _listView.Columns.Add("Message", "Message", 5000);
                _listView.ItemSelectionChanged += ListViewSelectedItemChanged;

                _detailsTextBox = new TextBox
                {
                    Height = 150,
                    Multiline = true,
                    ScrollBars = ScrollBars.Both,
                    Name = "Debug log list details",
                    Dock = DockStyle.Bottom
                };

                _logProvider.OnNewEntryLogged += LogProviderOnNewEntryLogged;

                _panel = new Panel
                {
                    Name = "Debug log panel"
                };

                _panel.Controls.Add(_listView);
                _panel.Controls.Add(_detailsTextBox);
            }

            return _panel;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeControls();
            }
        }

        /// <summary>
        /// Entries raised before the list exists are skipped. The timestamp is taken when the row
        /// is added, after the context switch, not when the entry was logged.
        /// </summary>
        private async void LogProviderOnNewEntryLogged(object sender, DebugLogEntryEventArgs e)
        {
            if (_listView != null)
            {
                // Every list view change below happens after switching to the UI context, since
                // the event may be raised on another thread.
                await _uiTaskDispatcher.SwitchToContextAsync();

                // BeginUpdate and EndUpdate hold back repainting while the row is inserted and the
                // list is trimmed.
                _listView.BeginUpdate();
                _listView.Items.Insert(0,
                    new ListViewItem(new[]
                    {
                        DateTime.Now.ToString("T", CultureInfo.CurrentCulture),
                        e.LogLevel.ToString(),
                        e.Message
                    }));

                // For example, inserting an 11th row at the top removes the bottom row, which
                // leaves 10.
                while (_listView.Items.Count > MaxDebugItemsDisplayed)
                {
                    _listView.Items.RemoveAt(_listView.Items.Count - 1);
                }

                _listView.EndUpdate();
            }
        }

        private void ListViewSelectedItemChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (_detailsTextBox != null)
            {
                // Shows the Message sub-item of the changed row, or an empty string when there is
                // no item.
                _detailsTextBox.Text = e.Item?.SubItems[2]?.Text ?? string.Empty;
            }
        }

        private void DisposeControls()
        {
            // _panel is non-null only after EnsureControlCreatedUnsafe has run, and that call also
            // subscribed, so this unsubscribe matches it.
            if (_panel != null)
            {
                _logProvider.OnNewEntryLogged -= LogProviderOnNewEntryLogged;

                _listView?.Dispose();
                _detailsTextBox?.Dispose();
                _panel?.Dispose();
            }
        }
    }
}
