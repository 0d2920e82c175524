namespace AlviVik.Core.Panel;

/// <summary>
/// The record flow's own warnings, <b>aside from the model gate</b>
/// (<see cref="RecordGate"/> is its own gate and stays separate). The one home
/// for how "could not hear sound" and "transcript may be incomplete" behave:
///
/// <list type="bullet">
/// <item>cleared on entering <b>Recording</b> or <b>Idle</b> (a fresh start, or
/// after the outcome is shown and the app is back at rest)</item>
/// <item>kept on <b>Refining</b> and <b>Saving</b>, where both matter</item>
/// <item>the meter warning shows only while <b>Recording</b>, so a transcript
/// note does not ride it afterwards</item>
/// </list>
///
/// A struct: just two strings and rules with a test per rule
/// (<c>RecordingWarningsTests</c>), so the copy-over-reference trap does not
/// apply here.
/// </summary>
public struct RecordingWarnings
{
	public string? Signal { get; private set; }
	public string? Transcriber { get; private set; }

	/// <summary>
	/// default(RecordingWarnings) equals this with both arguments null.
	/// </summary>
	public RecordingWarnings(string? signal = null, string? transcriber = null)
	{
		Signal = signal;
		Transcriber = transcriber;
	}

	/// <summary>Stages that keep the warnings: refining and saving.</summary>
	public static bool Apply(Phase stage)
		=> stage is Phase.Refining or Phase.Saving;

	/// <summary>Entering a phase: a fresh start clears everything.</summary>
	public void Enter(Phase stage)
	{
		// Every phase except Refining and Saving clears, so Requesting, Saved and Failed clear as
		// well.
		if (Apply(stage)) return;
		Signal = null;
		Transcriber = null;
	}

	/// <summary>
	/// A level reading. Taken only while recording, where it replaces the held
	/// signal warning.
	/// </summary>
	public void Meter(string? warning, Phase stage)
	{
		// Readings outside Recording are dropped. A null warning while recording clears the held
		// one.
		if (stage != Phase.Recording) return;
		Signal = warning;
	}

	/// <summary>
	/// Notes arriving outside Refining and Saving are dropped, including during Recording.
	/// </summary>
	public void TranscriberNoted(string? note, Phase stage)
	{
		if (!Apply(stage)) return;
		Transcriber = note;
	}

	/// <summary>What the panel shows: the transcript note wins over the signal warning.</summary>
	public readonly string? Line => Transcriber ?? Signal;
}
