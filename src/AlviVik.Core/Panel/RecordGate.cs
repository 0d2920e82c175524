namespace AlviVik.Core.Panel;

/// <summary>
/// The model gate: why recording cannot start right now, or <c>null</c> when
/// it can. Kept apart from <see cref="RecordingWarnings"/>.
/// </summary>
public abstract record RecordGate
{
	/// <summary>
	/// Only the nested records can derive, so Title, Detail and any caller switching on a gate meet
	/// just ModelsLoading and Busy.
	/// </summary>
	private RecordGate() { }

	/// <summary>The gate for a phase, given whether the models are ready.</summary>
	public static RecordGate? Reason(Phase phase, bool modelsReady) => phase switch
	{
		Phase.Recording => null,
		Phase.Requesting or Phase.Saving => new Busy(phase),
		_ => modelsReady ? null : new ModelsLoading(),
	};

	/// <summary>
	/// Busy while Requesting falls through to "One moment…"; only Saving has its own title.
	/// </summary>
	public string Title => this switch
	{
		ModelsLoading => "Getting the models ready",
		Busy { Phase: Phase.Saving } => "Saving…",
		_ => "One moment…",
	};

	public string Detail => this is ModelsLoading
		? "One-time setup after an update. Nothing leaves your Mac."
		: "";

	/// <summary>No gate keeps a running recording from being stopped.</summary>
	public bool BlocksStopping => false;

	/// <summary>The models are still being prepared.</summary>
	public sealed record ModelsLoading : RecordGate;

	/// <summary>The app is busy in another phase.</summary>
	public sealed record Busy(Phase Phase) : RecordGate;
}
