using System.Globalization;
using System.IO;
using Avalonia.Threading;
using AlviVik.Core.Licensing;
using AlviVik.Ui.Services;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>
    /// The Settings page: the licence key, the update and dictation switches, whether transcription
    /// is ready, and the updates section. Everything is read from the settings file afresh on
    /// <see cref="Reload"/>, so a key saved elsewhere (an activation link) shows here too.
    /// </summary>
    public sealed class SettingsViewModel : ViewModelBase
    {
        private readonly UiServices _services;
        private Entitlement _entitlement = Entitlement.Free;
        private bool _hasKey;
        private bool _checkForUpdates;
        private bool _dictationEnabled;
        private string _keyText = "";
        private string? _keyMessage;

        public SettingsViewModel(UiServices services, UpdatesViewModel updates)
        {
            _services = services ?? throw new ArgumentNullException(nameof(services));
            Updates = updates ?? throw new ArgumentNullException(nameof(updates));
            SaveKeyCommand = new Command(() => SaveKey(_keyText));
            RemoveKeyCommand = new Command(RemoveKey);
            // The recorder may raise this on another thread, so the two transcription properties
            // are raised again on the UI thread, where the bindings read them.
            _services.Recorder.TranscriptionChanged += () => Dispatcher.UIThread.Post(() =>
            {
                Raise(nameof(TranscriptionHeadline));
                Raise(nameof(TranscriptionDetail));
            });
            // Read sets fields without raising changes. That is enough here because nothing is
            // bound yet.
            Read();
        }

        public UpdatesViewModel Updates { get; }

        public Command SaveKeyCommand { get; }

        public Command RemoveKeyCommand { get; }

        public string Version => "AlviVik " + _services.Info.Version;

        public string LicenceHeadline => Licence.Headline(_entitlement);

        public string? LicenceDetail => Licence.Detail(_entitlement);

        public bool HasLicenceDetail => LicenceDetail is not null;

        /// <summary>Whether a key is saved, verified or not: only then is there one to remove.</summary>
        public bool HasKey => _hasKey;

        /// <summary>The key being pasted.</summary>
        public string KeyText
        {
            get => _keyText;
            set => Set(ref _keyText, value ?? "");
        }

        /// <summary>What the last save or removal came to.</summary>
        public string? KeyMessage => _keyMessage;

        public bool HasKeyMessage => _keyMessage is not null;

        /// <summary>The automatic update checks; saved as soon as it is switched.</summary>
        public bool CheckForUpdates
        {
            get => _checkForUpdates;
            set
            {
                // Only a real change writes. Read assigns the field directly, so loading the file
                // never writes it back.
                if (Set(ref _checkForUpdates, value))
                {
                    _services.Settings.WriteCheckForUpdates(value);
                }
            }
        }

        /// <summary>Only a build with dictation offers its switch.</summary>
        public bool HasDictation => _services.Dictation is not null;

        public bool DictationEnabled
        {
            get => _dictationEnabled;
            set
            {
                if (Set(ref _dictationEnabled, value))
                {
                    _services.Settings.WriteDictationEnabled(value);
                    // Without dictation in the build, the choice is still saved to the settings
                    // file.
                    _services.Dictation?.SetEnabled(value);
                }
            }
        }

        public string TranscriptionHeadline => _services.Recorder.Transcription switch
        {
            TranscriptionStatus.Ready => RecordViewModel.TranscriptionOn,
            TranscriptionStatus.Off => RecordViewModel.AudioOnly,
            _ => RecordViewModel.GettingReady,
        };

        public string TranscriptionDetail => _services.Recorder.Transcription switch
        {
            TranscriptionStatus.Ready ready => ready.Speakers ? ready.Label + " · with speakers" : ready.Label,
            TranscriptionStatus.Off off => off.Reason,
            _ => RecordViewModel.GettingReadyDetail,
        };

        /// <summary>Re-reads the settings file; called each time the page is shown.</summary>
        public void Reload()
        {
            // The typed key and the last message are dropped on every visit. The single RaiseAll
            // after Read covers these fields and the ones it loads.
            _keyText = "";
            _keyMessage = null;
            Read();
            RaiseAll();
        }

        /// <summary>
        /// Saves a pasted key once it verifies; one that doesn't is refused with
        /// <see cref="Licence.NotAKey"/> and nothing is written. True when the key was saved.
        /// </summary>
        public bool SaveKey(string pasted)
        {
            string key = Licence.Clean(pasted);
            // A paste that cleans to nothing is ignored without a message, and nothing is written.
            if (key.Length == 0)
            {
                return false;
            }
            if (!Licence.IsGenuine(key))
            {
                Say(Licence.NotAKey);
                return false;
            }
            // Write has already shown the reason. The pasted key stays in the box so it can be
            // saved again.
            if (!Write(key))
            {
                return false;
            }
            // The box is emptied only after a successful save. Say's RaiseAll shows this together
            // with the new licence.
            _keyText = "";
            Read();
            Say(Licence.Saved);
            return true;
        }

        private void RemoveKey()
        {
            if (Write(null))
            {
                Read();
                Say(Licence.Removed);
            }
        }

        /// <summary>
        /// Only file and access errors turn into a message. Any other exception reaches the caller.
        /// </summary>
        private bool Write(string? key)
        {
            try
            {
                _services.Settings.WriteLicenceKey(key);
                return true;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                Say(string.Format(CultureInfo.CurrentCulture, Licence.CouldNotSave, e.Message));
                return false;
            }
        }

        private void Read()
        {
            SettingsFile settings = _services.Settings;
            // A key counts as present even when it does not verify, so a bad key can still be
            // removed.
            _hasKey = !string.IsNullOrEmpty(settings.ReadLicenceKey());
            _entitlement = settings.ReadEntitlement(_services.Info.BuildDate);
            _checkForUpdates = settings.ReadCheckForUpdates();
            _dictationEnabled = settings.ReadDictationEnabled();
        }

        private void Say(string message)
        {
            _keyMessage = message;
            RaiseAll();
        }
    }
}
