/*
 * Part of GlobalMainForm: the constructor checks and stores the Lazy services and starts with an
 * empty client component array. It builds a tray icon with a context menu, keeps the form hidden,
 * and loads the tray icon image from an embedded resource. Only the resource factory is resolved
 * during construction; the other Lazy values stay unresolved in this code. Dispose releases the
 * components container, which owns the tray icon and its context menu.
 */
using JaldaLin.Companion.Application.WinClassic.Resources;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Platform;
using JaldaLin.Companion.Services;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.Clients;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Forms;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    public partial class GlobalMainForm : Form
    {
        private readonly Lazy<EmbeddedResourceFactoryService> _embeddedResourceFactory;
        private readonly Lazy<SynchronizationContextSwitcher> _uiTaskDispatcher;
        private readonly Lazy<IGlobalMessageDispatcher> _globalMessageDispatcher;
        private readonly Lazy<IGlobalConfigurationService> _globalConfigurationService;
        private readonly Lazy<IPlatformEnvVarResolver> _envVarResolver;
        private readonly Lazy<IPlatformUtilities> _platformUtilities;
        private readonly Lazy<IDiskLayoutConfiguration> _diskLayoutConfiguration;
        private readonly ILogger _logger;
        private readonly Lazy<IGlobalHostExtensionManagementService> _extensionManagementService;
        private ClientComponents[] _clientComponents;
        /// <summary>
        /// Container that owns the tray icon and context menu; Dispose frees them through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private NotifyIcon trayIcon;
        private ContextMenuStrip contextMenuStrip1;

        public GlobalMainForm(
            Lazy<IPlatformUtilities> platformUtilities,
            Lazy<IGlobalHostExtensionManagementService> extensionManagementService,
            Lazy<IPlatformEnvVarResolver> envVarResolver,
            Lazy<IGlobalMessageDispatcher> globalMessageDispatcher,
            Lazy<IDiskLayoutConfiguration> diskLayoutConfiguration,
            Lazy<IGlobalConfigurationService> globalConfigurationService,
            Lazy<EmbeddedResourceFactoryService> embeddedResourceFactory,
            Lazy<SynchronizationContextSwitcher> uiTaskDispatcher,
            ILogger<GlobalMainForm> logger)
        {
            Requires.NotNull(platformUtilities, nameof(platformUtilities));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));
            Requires.NotNull(envVarResolver, nameof(envVarResolver));
            Requires.NotNull(globalConfigurationService, nameof(globalConfigurationService));
            Requires.NotNull(embeddedResourceFactory, nameof(embeddedResourceFactory));
            Requires.NotNull(uiTaskDispatcher, nameof(uiTaskDispatcher));
            Requires.NotNull(globalMessageDispatcher, nameof(globalMessageDispatcher));
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(extensionManagementService, nameof(extensionManagementService));

            _logger = logger;
            _diskLayoutConfiguration = diskLayoutConfiguration;
            _platformUtilities = platformUtilities;
            _extensionManagementService = extensionManagementService;
            _envVarResolver = envVarResolver;
            _globalConfigurationService = globalConfigurationService;
            _globalMessageDispatcher = globalMessageDispatcher;
            _embeddedResourceFactory = embeddedResourceFactory;
            _uiTaskDispatcher = uiTaskDispatcher;
            // Starts as an empty array rather than null.
            _clientComponents = Array.Empty<ClientComponents>();

            InitializeComponent();

            // Set after InitializeComponent so the form stays hidden, while the tray icon is
            // already visible.
            Visible = false;

            // The resource stream is disposed as soon as the Icon has been built from it.
            using (var trayIconStream = _embeddedResourceFactory.Value.GetTaskbarNotificationIconStream())
            {
                trayIcon.Icon = new System.Drawing.Icon(trayIconStream);
            }
        }

        /// <summary>
        /// components is null only if InitializeComponent did not run; base.Dispose runs in every
        /// case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tray icon and its context menu inside the components container so Dispose
        /// frees them, and makes the tray icon visible at once. The form name and text keep their
        /// designer values.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            trayIcon = new NotifyIcon(components);
            contextMenuStrip1 = new ContextMenuStrip(components);
            SuspendLayout();
            // 
            // trayIcon
            // 
            trayIcon.ContextMenuStrip = contextMenuStrip1;
            trayIcon.Text = "trayIcon";
            trayIcon.Visible = true;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // DesignerTestForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Name = "DesignerTestForm";
            Text = "Form1";
            ResumeLayout(false);
        }
    }
}
