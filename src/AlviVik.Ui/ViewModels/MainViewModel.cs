/*
 * Drives the main window: one view model per tab, the selected tab, and whether the panel is
 * expanded and the notch shown. All tab view models are built once from the shared services;
 * Updates comes first because Settings and Record take it. Every change of tab, expansion or notch
 * raises all properties, and NotchChanged fires when the shell must resize the window. Show
 * reloads the target page before switching; OpenNoteAsync switches to Library directly and leaves
 * the loading to Library.OpenByIdAsync.
 */
using System;
using System.Threading.Tasks;
using AlviVik.Ui.Services;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>The window: Record, Library, Vocabulary and Settings.</summary>
    public sealed class MainViewModel : ViewModelBase
    {
        /// <summary>The window title.</summary>
        public const string Title = "AlviVik (alpha)";

        public MainViewModel(UiServices services)
        {
            ArgumentNullException.ThrowIfNull(services);
            Updates = new UpdatesViewModel(services, null);
            Library = new LibraryViewModel(services);
            Vocabulary = new VocabularyViewModel(services);
            Settings = new SettingsViewModel(services, Updates);
            Record = new RecordViewModel(services, id => OpenNoteAsync(id), Updates);
            // A renew request from Updates selects Settings and expands the panel.
            Updates.RenewRequested += () => Open(Tab.Settings);
            // Accepts a Tab value or its name as a string, such as "Library"; any other parameter
            // is ignored.
            ShowCommand = new Command(
                p =>
                {
                    if (p is Tab tab)
                    {
                        Show(tab);
                    }
                    else if (p is string s && Enum.TryParse(s, out Tab t))
                    {
                        Show(t);
                    }
                });
            ExpandCommand = new Command(Expand);
            CollapseCommand = new Command(Collapse);
        }

        public RecordViewModel Record { get; }

        public UpdatesViewModel Updates { get; }

        public VocabularyViewModel Vocabulary { get; }

        public LibraryViewModel Library { get; }

        public SettingsViewModel Settings { get; }

        public Command ShowCommand { get; }

        public Command ExpandCommand { get; }

        public Command CollapseCommand { get; }

        private Tab _tab;
        private bool _expanded;
        private bool _notchShown = true;

        public bool IsExpanded => _expanded;

        public bool IsCollapsed => !_expanded;

        public bool NotchShown => _notchShown;

        /// <summary>When the panel last collapsed. A click on the
        /// overlapping tray icon would otherwise just close it and
        /// reopen it.</summary>
        public DateTimeOffset CollapsedAt { get; private set; } =
            DateTimeOffset.MinValue;

        /// <summary>The shell resizes the window and moves the tray icon
        /// away while the notch is shown.</summary>
        public event Action? NotchChanged;

        public void Expand()
        {
            // If the panel is expanded but the notch was hidden, this still runs and shows the
            // notch again.
            if (_expanded && _notchShown)
            {
                return;
            }
            _expanded = true;
            _notchShown = true;
            RaiseAll();
            NotchChanged?.Invoke();
        }

        public void ToggleFromTray(DateTimeOffset now)
        {
            if (_expanded)
            {
                Collapse();
            }
            else if (now - CollapsedAt > TimeSpan.FromMilliseconds(400))
            {
                Expand();
            }
        }

        public void Collapse()
        {
            if (!_expanded)
            {
                return;
            }
            _expanded = false;
            // The notch stays shown; only expansion changes.
            CollapsedAt = DateTimeOffset.Now;
            RaiseAll();
            NotchChanged?.Invoke();
        }

        /// <summary>From the overflow menu: shows the tab, then expands.</summary>
        public void Open(Tab tab)
        {
            Show(tab);
            Expand();
        }

        public void SetNotchShown(bool shown)
        {
            if (_notchShown == shown)
            {
                return;
            }
            _notchShown = shown;
            // Hiding the notch also collapses the panel, though without setting CollapsedAt;
            // showing it again leaves it collapsed.
            if (!shown)
            {
                _expanded = false;
            }
            RaiseAll();
            NotchChanged?.Invoke();
        }

        public Tab Tab => _tab;

        /// <summary>
        /// Any tab value not listed, including Record, falls back to the Record page.
        /// </summary>
        public ViewModelBase Page => _tab switch
        {
            Tab.Library => Library,
            Tab.Settings => Settings,
            Tab.Vocabulary => Vocabulary,
            _ => Record,
        };

        public bool IsRecordTab => _tab == Tab.Record;

        public bool IsLibraryTab => _tab == Tab.Library;

        public bool IsSettingsTab => _tab == Tab.Settings;

        public bool IsVocabularyTab => _tab == Tab.Vocabulary;

        public void Show(Tab tab)
        {
            switch (tab)
            {
                // Library is closed and reloaded only when arriving from another tab, so selecting
                // it again keeps an opened note; the other tabs reload on every call.
                case Tab.Library when _tab != Tab.Library:
                    Library.Close();
                    _ = Library.ReloadAsync();
                    break;
                case Tab.Settings:
                    Settings.Reload();
                    break;
                case Tab.Vocabulary:
                    Vocabulary.Reload();
                    break;
                case Tab.Record:
                    Record.RefreshLicence();
                    break;
            }
            // Computed before _tab is overwritten: the shell is told only when the panel is
            // expanded and the tab really changes.
            bool expandNow = _expanded && _tab != tab;
            _tab = tab;
            RaiseAll();
            if (expandNow)
            {
                NotchChanged?.Invoke();
            }
        }

        /// <summary>Switches to the Library tab, loads the notes, and opens
        /// one. Called once recording and transcription have finished.</summary>
        public async Task OpenNoteAsync(string id)
        {
            // Unlike Show, this does not close or reload Library here; OpenByIdAsync reloads and
            // then opens the note, so the note appears once loading finishes.
            bool expandNow = _expanded && _tab != Tab.Library;
            _tab = Tab.Library;
            RaiseAll();
            if (expandNow)
            {
                NotchChanged?.Invoke();
            }
            await Library.OpenByIdAsync(id);
        }
    }
}
