using System;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>State of the floating dictation pill.</summary>
    public abstract record PillState
    {
        /// <summary>
        /// The private constructor lets only the nested records derive, so the switches below cover
        /// every state.
        /// </summary>
        private PillState()
        {
        }

        /// <summary>Icon and a static line of text.</summary>
        public sealed record GettingReady : PillState;

        /// <summary>Waveform and the words heard so far.</summary>
        public sealed record Listening(float Level, string Words) : PillState;

        /// <summary>Waveform and the progress line.</summary>
        public sealed record Typing : PillState;

        /// <summary>Icon and a completion or failure line.</summary>
        public sealed record Message(string Text) : PillState;
    }

    /// <summary>The notch when dictation is in progress.</summary>
    public sealed class DictationPillViewModel : ViewModelBase
    {
        /// <summary>
        /// Per-bar scale, with the centre bar tallest. At full level the outer bars reach 3 + 13 ×
        /// 0.55 = 10.15.
        /// </summary>
        public static readonly double[] BarShape = { 0.55, 0.80, 1.00, 0.80, 0.55 };

        private PillState _state = new PillState.GettingReady();

        public PillState State
        {
            get => _state;
            set
            {
                // Null falls back to GettingReady, so the switches never see a null state.
                _state = value ?? new PillState.GettingReady();
                // Every property below is derived from the state, so one change must refresh all
                // of them.
                RaiseAll();
            }
        }

        public bool IsGettingReady => _state is PillState.GettingReady;

        public bool IsLive => _state is PillState.Listening or PillState.Typing;

        public bool IsMessage => _state is PillState.Message;

        public bool IsTyping => _state is PillState.Typing;

        public string Words => _state switch
        {
            PillState.Listening { Words: { Length: > 0 } w } => w,
            PillState.Listening => "Listening…",
            PillState.Typing => "Typing…",
            _ => "",
        };

        public string MessageText => _state switch
        {
            PillState.Message m => m.Text,
            PillState.GettingReady => "Getting ready…",
            _ => "",
        };

        /// <summary>
        /// Clamping keeps every bar between 3 and 16. Typing shows a fixed low level, so the centre
        /// bar is 3 + 13 × 0.12 = 4.56.
        /// </summary>
        private float Level => _state switch
        {
            PillState.Listening l => Math.Clamp(l.Level, 0f, 1f),
            PillState.Typing => 0.12f,
            _ => 0f,
        };

        // Five bars, resting at 3, rising to 16 with the level.
        public double Bar0 => 3 + 13 * BarShape[0] * Level;

        public double Bar1 => 3 + 13 * BarShape[1] * Level;

        public double Bar2 => 3 + 13 * BarShape[2] * Level;

        public double Bar3 => 3 + 13 * BarShape[3] * Level;

        public double Bar4 => 3 + 13 * BarShape[4] * Level;
    }
}
