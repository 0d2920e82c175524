namespace AlviVik.Engine;

/// <summary>The loaded models, opening one stream per use.</summary>
public interface INativeSpeech : IDisposable
{
    IAsrStream OpenAsr(IReadOnlyList<string> phrases, float boost);

    IDiarStream OpenDiar();
}
