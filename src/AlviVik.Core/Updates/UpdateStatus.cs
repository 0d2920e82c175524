using System.Globalization;

namespace AlviVik.Core.Updates;

/// <summary>
/// Where the update pane stands: what a finished check turned into, and what the pane shows
/// next. A <em>Failed</em> status holds not just "something went wrong" but why, so the pane
/// can say <em>you're offline</em> rather than <em>check failed</em>; the words come from
/// <see cref="Failure.Reason"/>.
/// </summary>
/// <remarks>
/// Modelled as a closed hierarchy rather than an enumeration because the cases carry
/// different shapes of information: <em>Available</em> carries a release's notice and
/// <em>Failed</em> carries a cause.
/// </remarks>
public abstract record UpdateStatus
{
	/// <summary>
	/// The private constructor keeps the hierarchy closed: only the records nested here can derive,
	/// so the cases below are the whole set a switch has to handle.
	/// </summary>
	private UpdateStatus()
	{
	}

	/// <summary>
	/// The status a verified feed leads to: up to date when the notice names no release,
	/// otherwise available.
	/// </summary>
	public static UpdateStatus Reached(UpdateNotice.Notice notice)
	{
		// Any notice other than None counts as a release, so it becomes Available.
		if (notice is not UpdateNotice.Notice.None)
		{
			return new Available(notice);
		}
		return new UpToDate();
	}

	/// <summary>Whether a check is in flight.</summary>
	public bool IsChecking => this is Checking;

	/// <summary>
	/// Decides how the pane reacts to being opened.
	/// </summary>
	/// <remarks>
	/// An unconfigured build shows NOT CONFIGURED; a check already in flight, or an install
	/// still under way, leaves things as they are; switched-off checks show DISABLED; only
	/// otherwise is there a check to run.
	/// </remarks>
	public static Opening Open(bool feedConfigured, bool checksEnabled, UpdateInstallStep install, UpdateStatus current)
	{
		// Order matters here: a missing feed wins over everything, so a build without one shows
		// NOT CONFIGURED even while a check or an install is under way.
		if (!feedConfigured)
		{
			return new Opening.Show(new NotConfigured());
		}
		// Like the install test below, this comes before the checksEnabled test, so a check in
		// flight keeps its Checking status on reopening rather than showing DISABLED.
		if (current.IsChecking)
		{
			return new Opening.Leave();
		}
		// An Idle install, or a step whose IsTerminal is true, lets opening go on; any other step
		// leaves the pane alone. This test comes before the checksEnabled test, so switching
		// checks off during an install never replaces what the pane shows with DISABLED.
		if (install is not UpdateInstallStep.Idle && !install.IsTerminal)
		{
			return new Opening.Leave();
		}
		if (!checksEnabled)
		{
			return new Opening.Show(new Disabled());
		}
		// Reached only when the feed is configured, nothing is running and checks are switched on.
		return new Opening.Check();
	}

	/// <summary>
	/// Nothing checked, and nothing known.
	/// </summary>
	public sealed record Idle : UpdateStatus;

	/// <summary>
	/// A check is in flight, and pressing the button again won't send another — the
	/// <see cref="IsChecking"/> guard.
	/// </summary>
	public sealed record Checking : UpdateStatus;

	/// <summary>
	/// The release feed was fetched, verified, and names no release ahead of the running build.
	/// </summary>
	public sealed record UpToDate : UpdateStatus;

	/// <summary>
	/// The release feed was fetched, verified, and names a build ahead of the one running.
	/// </summary>
	/// <remarks>
	/// <see cref="Reached"/> builds it only from a notice other than
	/// <see cref="UpdateNotice.Notice.None"/>; a <see cref="UpdateNotice.Notice.None"/> is
	/// what <see cref="UpToDate"/> stands for.
	/// </remarks>
	public sealed record Available(UpdateNotice.Notice Notice) : UpdateStatus;

	/// <summary>
	/// The check ran and couldn't finish, and the pane says why.
	/// </summary>
	public sealed record Failed(Failure Cause) : UpdateStatus;

	/// <summary>
	/// This build has no feed address set, so there is nothing to check against.
	/// </summary>
	/// <remarks>
	/// A build that ships without one is not a fault — it is a state that needs saying, and
	/// the state the pane is left in until the feed is filled in.
	/// </remarks>
	public sealed record NotConfigured : UpdateStatus;

	/// <summary>
	/// Updater switched off outright: it was told not to run checks, which is a different
	/// thing from <em>NOT CONFIGURED</em>.
	/// </summary>
	public sealed record Disabled : UpdateStatus;

	/// <summary>
	/// Why a check ended without an answer.
	/// </summary>
	public abstract record Failure
	{
		/// <summary>
		/// Closed the same way. A case added here without its own arm in Reason falls through to
		/// the catch-all sentence that Unknown also gets.
		/// </summary>
		private Failure()
		{
		}

		/// <summary>
		/// The sentence the pane says for this failure.
		/// </summary>
		public string Reason => this switch
		{
			// Named apart from the other network failures, because being offline deserves its own message.
			Failure.Offline => "This Mac doesn't seem to be connected to the internet. Try again once it is.",
			Failure.TimedOut => "The update server took too long to answer. Try again in a moment.",
			Failure.Unreachable => "AlviVik couldn't reach the update server. Check your connection, then try again.",
			Failure.ServerError error =>
				"The update server had a problem (error " + error.StatusCode.ToString(CultureInfo.InvariantCulture) + "). Try again later.",
			Failure.UnreadableFeed =>
				"The update server sent an answer AlviVik couldn't read. Try again later.",
			_ => "Something went wrong while checking. Try again in a moment."
		};

		/// <summary>
		/// No connection to the internet.
		/// </summary>
		public sealed record Offline : Failure;

		/// <summary>
		/// The server did not answer in time.
		/// </summary>
		public sealed record TimedOut : Failure;

		/// <summary>
		/// The update server could not be reached.
		/// </summary>
		public sealed record Unreachable : Failure;

		/// <summary>
		/// The server <em>answered</em>, with an error status.
		/// </summary>
		public sealed record ServerError(int StatusCode) : Failure;

		/// <summary>
		/// The server answered — so the network is fine, this is not offline — with a
		/// <em>feed</em> this build could not use.
		/// </summary>
		public sealed record UnreadableFeed : Failure;

		/// <summary>
		/// Something that could not be classified as any of the above.
		/// </summary>
		public sealed record Unknown : Failure;
	}

	/// <summary>
	/// How the pane reacts to being opened, as decided by <see cref="Open"/>.
	/// </summary>
	public abstract record Opening
	{
		/// <summary>
		/// Closed the same way, so callers only ever see Show, Check or Leave.
		/// </summary>
		private Opening()
		{
		}

		/// <summary>Show this status and change nothing else.</summary>
		public sealed record Show(UpdateStatus Status) : Opening;

		/// <summary>Start a check now.</summary>
		public sealed record Check : Opening;

		/// <summary>Leave everything as it stands.</summary>
		/// <remarks>
		/// Fires while a check is already under way, or while an install is still in progress.
		/// </remarks>
		public sealed record Leave : Opening;
	}
}
