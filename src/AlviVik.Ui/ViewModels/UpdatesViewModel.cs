using System.Globalization;
using Avalonia.Threading;
using AlviVik.Core.Updates;
using AlviVik.Ui.Services;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>
    /// The updater as the Settings page, the tray and the Record page's notice card show it: one
    /// model over <see cref="IUpdater.State"/>, so the three never tell different stories.
    /// </summary>
    public sealed class UpdatesViewModel : ViewModelBase
    {
        private readonly IUpdater _updater;
        private readonly Func<bool>? _busy;
        private bool _checking;

        /// <param name="busy">True while a restart would cut a recording short; null when nothing guards it.</param>
        public UpdatesViewModel(UiServices services, Func<bool>? busy)
        {
            ArgumentNullException.ThrowIfNull(services);
            _updater = services.Updates;
            _busy = busy;
            // The task is discarded. CheckAsync keeps IsChecking true until the check ends.
            CheckCommand = new Command(() => { _ = CheckAsync(); });
            DownloadCommand = new Command(() => { _ = _updater.DownloadAsync(); });
            RestartCommand = new Command(Restart);
            // Built after the commands, because NoticeViewModel copies RestartCommand and
            // DownloadCommand from this model when it is constructed.
            Notice = new NoticeViewModel(this);
            // The updater reports from its own threads.
            _updater.Changed += () => Dispatcher.UIThread.Post(Refresh);
        }

        /// <summary>Raised once the new version has been started: the app quits for it.</summary>
        public event Action? Restarting;

        /// <summary>Raised by the notice card's Renew: a new key is pasted on the Settings page.</summary>
        public event Action? RenewRequested;

        public Command CheckCommand { get; }

        public Command DownloadCommand { get; }

        public Command RestartCommand { get; }

        public NoticeViewModel Notice { get; }

        public UpdateState State => _updater.State;

        /// <summary>False where the store delivers updates: then there is nothing to check or install here.</summary>
        public bool SelfUpdating => State is not UpdateState.ManagedByStore;

        /// <summary>
        /// _checking covers the time before the updater's own state reports Checking.
        /// </summary>
        public bool IsChecking => _checking || State is UpdateState.Checking;

        /// <summary>
        /// No check can start while one is running or a download is in progress.
        /// </summary>
        public bool CanCheck => SelfUpdating && !IsChecking && State is not UpdateState.Downloading;

        public bool CanDownload => State is UpdateState.Available;

        public bool CanRestart => State is UpdateState.Ready;

        /// <summary>The tray's restart item, shown only while an update waits for it.</summary>
        public string? TrayRestartTitle => State is UpdateState.Ready ready ? "Restart to Update to " + ready.Version : null;

        /// <summary>The line the Settings page shows about updates.</summary>
        public string Status => State switch
        {
            _ when IsChecking => "Checking for updates…",
            UpdateState.UpToDate => "AlviVik is up to date.",
            UpdateState.OutsideWindow o => $"AlviVik {o.Version} is available. Your updates ended on {o.Until}.",
            UpdateState.Available a => $"AlviVik {a.Version} is available.",
            UpdateState.Downloading d => $"Downloading AlviVik {d.Version}… {d.Fraction.ToString("P0", CultureInfo.CurrentCulture)}",
            UpdateState.Ready r => new UpdateInstallStep.ReadyToRestart(r.Version).UserFacingText,
            UpdateState.CannotInstall c => $"AlviVik {c.Version} is available, but this folder can't be written to, so it can't install itself.",
            UpdateState.Failed f => f.Message,
            UpdateState.ManagedByStore => "Updates come from the store.",
            _ => "",
        };

        /// <summary>
        /// Empty for states without a line, which hides the status row.
        /// </summary>
        public bool HasStatus => Status.Length > 0;

        /// <summary>A check the owner asked for: it runs even with automatic checks off.</summary>
        public async Task CheckAsync()
        {
            // A second request while a check is running is dropped, not queued.
            if (IsChecking)
            {
                return;
            }
            _checking = true;
            // Raised before awaiting, so the buttons change at once.
            Refresh();
            try
            {
                await _updater.CheckAsync(userAsked: true);
            }
            finally
            {
                // Cleared in finally, so a check that throws does not leave the page stuck on
                // "Checking".
                _checking = false;
                Refresh();
            }
        }

        private void Restart()
        {
            // A restart now would cut the recording short; the update waits for quit instead.
            if (_busy?.Invoke() == true)
            {
                return;
            }
            // Restarting is raised only when the install reports it started. Refresh runs either
            // way, so a refused install shows up in the status.
            if (_updater.InstallAndRestart())
            {
                Restarting?.Invoke();
            }
            Refresh();
        }

        internal void Renew() => RenewRequested?.Invoke();

        private void Refresh()
        {
            // The notice card has its own subscribers, so it is told separately.
            RaiseAll();
            Notice.Changed();
        }
    }

    /// <summary>
    /// The Record page's one notice card, as core's <see cref="PanelNotice"/> resolves it: an
    /// update that waits for a restart takes the card before an available one.
    /// </summary>
    public sealed class NoticeViewModel : ViewModelBase
    {
        private readonly UpdatesViewModel _updates;

        internal NoticeViewModel(UpdatesViewModel updates)
        {
            _updates = updates;
            RestartCommand = updates.RestartCommand;
            UpdateCommand = updates.DownloadCommand;
            // Update and Download start the same download. CanUpdate and CanDownload decide which
            // button the card offers.
            DownloadCommand = updates.DownloadCommand;
            RenewCommand = new Command(updates.Renew);
        }

        /// <summary>
        /// Only Ready, Available and OutsideWindow can produce a card. Every other state, Checking
        /// and Downloading included, keeps it silent.
        /// </summary>
        public PanelNotice Current => _updates.State switch
        {
            UpdateState.Ready r => PanelNotice.Resolve(new UpdateInstallStep.ReadyToRestart(r.Version), null, new UpdateNotice.Notice.None(), null),
            UpdateState.Available a => PanelNotice.Resolve(new UpdateInstallStep.Idle(), null, new UpdateNotice.Notice.Available(a.Version, ""), null),
            UpdateState.OutsideWindow o => PanelNotice.Resolve(new UpdateInstallStep.Idle(), null, new UpdateNotice.Notice.AvailableOutsideWindow(o.Version, "", o.Until), null),
            _ => new PanelNotice.Silent(),
        };

        public bool IsShown => Current.IsSomething;

        public string Title => Current.Text;

        /// <summary>The release notes, where the update has them.</summary>
        public string? Detail => _updates.State switch
        {
            UpdateState.Ready r => r.Notes,
            UpdateState.Available a => a.Notes,
            _ => null,
        };

        public bool HasDetail => !string.IsNullOrEmpty(Detail);

        public bool CanRestart => Current is PanelNotice.Installing { Step: UpdateInstallStep.ReadyToRestart };

        public bool CanUpdate => Current is PanelNotice.Update { Notice: UpdateNotice.Notice.Available };

        /// <summary>
        /// Renew and the five-minute download are offered together, both when the notice offers
        /// renewal.
        /// </summary>
        public bool CanRenew => Current.OffersRenewal;

        /// <summary>A release past the licence's updates can still be had; it records up to five minutes.</summary>
        public bool CanDownload => Current.OffersRenewal;

        public Command RestartCommand { get; }

        public Command UpdateCommand { get; }

        public Command DownloadCommand { get; }

        public Command RenewCommand { get; }

        internal void Changed() => RaiseAll();
    }
}
