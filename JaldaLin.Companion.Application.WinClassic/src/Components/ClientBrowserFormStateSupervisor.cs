/*
 * Mirrors a WinForms window's state to a host and applies host requests to that window.
 * GetWindowState copies visibility, window state, focus, location and size limits into a
 * notification message. SetWindowState changes only the fields a request carries. The first time
 * the form is visible and Normal without an explicit position, it also moves the form to the
 * bottom-right of the primary screen's working area. Form events send a new snapshot to
 * OnWindowStateChanged: most report at once, but moves and resizes restart a one-second timer so
 * that a drag gives a single report. A focus flag set by a request keeps HasFocus true until the
 * form deactivates, minimizes or hides.
 */
using JaldaLin.Services.Contracts.Companion.HostUiService.Notifications;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    internal class ClientBrowserFormStateSupervisor : IDisposable
    {
        private readonly Form _form;
        private readonly Timer _debounceLocationChangeTimer;
        private readonly ILogger _logger;
        private bool _isDisposed;
        /// <summary>
        /// Any explicit Left or Top in a request clears this, and so does the automatic placement,
        /// so that placement happens at most once.
        /// </summary>
        private bool _formNotPositioned = true;
        /// <summary>
        /// Set when a request asks for focus, so HasFocus reads true even while Form.ActiveForm is
        /// not yet this form after Activate.
        /// </summary>
        private bool _forceReportAsHavingFocus;
        /// <summary>
        /// Quiet period in milliseconds after the last move or resize before a report is sent; it
        /// is used as the timer interval.
        /// </summary>
        private readonly int _debounceLocationChangeMilliseconds = 1000;

        public ClientBrowserFormStateSupervisor(Form form, ILogger logger)
        {
            Validations.Requires.NotNull(form, nameof(form));
            Validations.Requires.NotNull(logger, nameof(logger));

            _logger = logger;
            _form = form;
            _debounceLocationChangeTimer = new Timer();
            _debounceLocationChangeTimer.Interval = _debounceLocationChangeMilliseconds;
            RegisterEvents();
        }

        /// <summary>
        /// A settable delegate rather than an event, so assigning it replaces any existing handler.
        /// It is called with the original sender and a new snapshot.
        /// </summary>
        public EventHandler<HostUiWindowPropertiesChangedNotificationMessage> OnWindowStateChanged { get; set; }

        /// <summary>
        /// Reads live form properties, so call it on the UI thread. MaxSizeWidth and MaxSizeHeight
        /// are 0 when no maximum is set, because that is the WinForms default for MaximumSize.
        /// </summary>
        public HostUiWindowPropertiesChangedNotificationMessage GetWindowState()
        {
            var state = new HostUiWindowPropertiesChangedNotificationMessage()
            {
                IsMaximized = _form.WindowState == FormWindowState.Maximized,
                IsMinimized = _form.WindowState == FormWindowState.Minimized,
                HasFocus = (Form.ActiveForm == _form) || _forceReportAsHavingFocus,
                IsVisible = _form.Visible,
                LocationLeft = _form.Left,
                LocationTop = _form.Top,
                SizeWidth = _form.Width,
                SizeHeight = _form.Height,
                MinSizeWidth = _form.MinimumSize.Width,
                MinSizeHeight = _form.MinimumSize.Height,
                MaxSizeWidth = _form.MaximumSize.Width,
                MaxSizeHeight = _form.MaximumSize.Height,
            };

            return state;
        }

        /// <summary>
        /// Fields that are null leave the form unchanged. Steps run in order, so when IsMaximized
        /// and IsMinimized are both set, the minimize step runs last and wins. For example,
        /// IsMaximized=true with IsMinimized=false ends in Normal.
        /// </summary>
        public void SetWindowState(HostUiSetWindowPropertiesRequestMessage request)
        {
            Validations.Requires.NotNull(request, nameof(request));

            if (request.IsVisible.HasValue)
            {
                _form.Visible = request.IsVisible.Value;
            }

            if (request.IsMaximized.HasValue)
            {
                if (request.IsMaximized.Value == true)
                {
                    _form.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    _form.WindowState = FormWindowState.Normal;
                }
            }

            if (request.IsMinimized.HasValue)
            {
                if (request.IsMinimized.Value == true)
                {
                    _form.WindowState = FormWindowState.Minimized;
                }
                else
                {
                    _form.WindowState = FormWindowState.Normal;
                }
            }

            // HasFocus=false does nothing here; the forced focus flag is only dropped by
            // deactivation, minimizing or hiding.
            if (request.HasFocus.HasValue)
            {
                if (request.HasFocus.Value == true)
                {
                    _form.Activate();
                    _forceReportAsHavingFocus = true;
                }
            }

            if (request.LocationLeft.HasValue)
            {
                _form.Left = request.LocationLeft.Value;
                _formNotPositioned = false;
            }

            if (request.LocationTop.HasValue)
            {
                _form.Top = request.LocationTop.Value;
                _formNotPositioned = false;
            }

            if (request.SizeWidth.HasValue)
            {
                _form.Width = request.SizeWidth.Value;
            }

            if (request.SizeHeight.HasValue)
            {
                _form.Height = request.SizeHeight.Value;
            }

            // A min width or height sent alone keeps the form's current other dimension. For
            // example, MinSizeWidth=300 with a current minimum of 0x0 gives 300x0. The maximum
            // below follows the same rule.
            if (request.MinSizeWidth.HasValue && request.MinSizeHeight.HasValue)
            {
                _form.MinimumSize = new Size(
                    request.MinSizeWidth.Value,
                    request.MinSizeHeight.Value
                    );
            }
            else if (request.MinSizeWidth.HasValue)
            {
                _form.MinimumSize = new Size(
                    request.MinSizeWidth.Value,
                    _form.MinimumSize.Height
                    );
            }
            else if (request.MinSizeHeight.HasValue)
            {
                _form.MinimumSize = new Size(
                    _form.MinimumSize.Width,
                    request.MinSizeHeight.Value
                    );
            }

            if (request.MaxSizeWidth.HasValue && request.MaxSizeHeight.HasValue)
            {
                _form.MaximumSize = new Size(
                    request.MaxSizeWidth.Value,
                    request.MaxSizeHeight.Value
                    );
            }
            else if (request.MaxSizeWidth.HasValue)
            {
                _form.MaximumSize = new Size(
                    request.MaxSizeWidth.Value,
                    _form.MaximumSize.Height
                    );
            }
            else if (request.MaxSizeHeight.HasValue)
            {
                _form.MaximumSize = new Size(
                    _form.MaximumSize.Width,
                    request.MaxSizeHeight.Value
                    );
            }

            // Runs after the size has been applied, so the placement uses the final size. For
            // example, a working area of 1920x1040 and a form of 400x300 give the location (1520,
            // 740).
            if (_form.Visible && _form.WindowState == FormWindowState.Normal && _formNotPositioned)
            {
                _formNotPositioned = false;
                var screenWorkingArea = Screen.PrimaryScreen.WorkingArea;
                _form.Location = new Point(
                    screenWorkingArea.Width - _form.Width,
                    screenWorkingArea.Height - _form.Height);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only unhooks from the form and disposes the timer; the form is not disposed here. Once
        /// _isDisposed is set, later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_isDisposed)
            {
                _isDisposed = true;
                UnregisterEvents();
                _debounceLocationChangeTimer?.Dispose();
            }
        }

        private void RegisterEvents()
        {
            // A timer tick goes to FormStateChanged, which stops the timer, so each debounce fires
            // only once.
            _debounceLocationChangeTimer.Tick += FormStateChanged;
            _form.FormClosed += FormStateChanged;
            _form.VisibleChanged += FormStateChanged;
            _form.Activated += FormStateChanged;
            // Deactivate goes through FormDeactivated so the focus flag is cleared before the
            // report is built.
            _form.Deactivate += FormDeactivated;
            _form.MinimumSizeChanged += FormStateChanged;
            _form.Shown += FormStateChanged;
            _form.LocationChanged += FormStateChangedDebounced;
            _form.SizeChanged += FormStateChangedDebounced;
        }

        private void UnregisterEvents()
        {
            _debounceLocationChangeTimer.Tick -= FormStateChanged;
            _form.FormClosed -= FormStateChanged;
            _form.VisibleChanged -= FormStateChanged;
            _form.Activated -= FormStateChanged;
            _form.Deactivate -= FormDeactivated;
            _form.MinimumSizeChanged -= FormStateChanged;
            _form.Shown -= FormStateChanged;
            _form.LocationChanged -= FormStateChangedDebounced;
            _form.SizeChanged -= FormStateChangedDebounced;
        }

        private void FormDeactivated(object sender, EventArgs e)
        {
            _forceReportAsHavingFocus = false;
            FormStateChanged(sender, e);
        }

        /// <summary>
        /// Handles both the immediate events and the timer tick. It needs a SynchronizationContext,
        /// which WinForms installs on its UI thread; without one it logs the problem and throws.
        /// </summary>
        private void FormStateChanged(object sender, EventArgs e)
        {
            if (System.Threading.SynchronizationContext.Current == null)
            {
                _logger.LogError("A form state change event is not executing in the windows forms context");
                throw new InvalidOperationException("A form state change event is not executing in the windows forms context");
            }

            // Stops any pending debounce, so an immediate report takes its place and no duplicate
            // follows.
            _debounceLocationChangeTimer.Stop();

            // Sends no report after the form has been disposed, and none for FormClosed itself.
            if (!_form.IsDisposed && !(e is FormClosedEventArgs))
            {
                // A minimized or hidden form cannot keep the forced focus.
                if (_form.WindowState == FormWindowState.Minimized || !_form.Visible)
                {
                    _forceReportAsHavingFocus = false;
                }

                // Copies the delegate into a local, so a reassignment to null between the check
                // and the call cannot cause a null invocation.
                var listeners = OnWindowStateChanged;

                if (listeners != null)
                {
                    HostUiWindowPropertiesChangedNotificationMessage state = GetWindowState();
                    listeners(sender, state);
                }
            }
        }

        /// <summary>
        /// Each move or resize restarts the countdown, so continuous dragging reports only 1000 ms
        /// after the last change.
        /// </summary>
        private void FormStateChangedDebounced(object sender, EventArgs e)
        {
            _debounceLocationChangeTimer.Stop();
            _debounceLocationChangeTimer.Start();
        }
    }
}
