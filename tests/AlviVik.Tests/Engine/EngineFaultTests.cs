/*
 * Checks how engine failures are sorted into a kind that keeps their own message, and how the
 * model store ranks a missing model file against one of the wrong size.
 */
using AlviVik.Engine;
using AlviVik.EngineHost;

namespace AlviVik.Tests.Engine;

public class EngineFaultTests
{
    /// <summary>
    /// A load error keeps the kind it was raised with, a plain out-of-memory error also counts as
    /// oom, and the other error here is runtime.
    /// </summary>
    public static TheoryData<Exception, string> Faults => new()
    {
        { new EngineLoadException("oom", "no room for the model"), "oom" },
        { new OutOfMemoryException("no room"), "oom" },
        { new InvalidOperationException("diar copied 3 frames, expected 4"), "runtime" },
    };

    [Theory]
    [MemberData(nameof(Faults))]
    public void A_failed_call_is_reported_with_its_kind_and_its_own_words(Exception error, string kind)
    {
        Assert.Equal(new FaultMsg(kind, error.Message), EngineFault.Classify(error));
    }

    [Fact]
    public async Task A_missing_model_outranks_one_of_the_wrong_size()
    {
        using var dir = new TempDir();
        File.WriteAllText(dir["asr.model"], "four");
        ModelFile asr = new("asr", "asr.model", 5, ""), diar = new("diar", "diar.model", 4, "");

        // The four-byte file checked against an expected five bytes is damaged, adding the absent
        // diar file makes the status missing, and expecting four bytes makes it ready.
        Assert.Equal(ModelStatus.Damaged, await new ModelStore(dir.Path, [asr]).StatusAsync());
        Assert.Equal(ModelStatus.Missing, await new ModelStore(dir.Path, [asr, diar]).StatusAsync());
        Assert.Equal(ModelStatus.Ready, await new ModelStore(dir.Path, [asr with { Bytes = 4 }]).StatusAsync());
    }
}
