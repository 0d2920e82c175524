/*
 * Opens a recognition stream by copying the phrases to unmanaged UTF-8 and pinning them as a
 * pointer array for the speech context. The copies are freed once the native call returns, whether
 * or not it succeeded.
 */
namespace AlviVik.Engine.Native;

using System.Runtime.InteropServices.Marshalling;

public sealed partial class NemoSpeech
{
    /// <summary>
    /// A recognition stream on the loaded recognizer, biased toward
    /// <paramref name="phrases"/> by <paramref name="boost"/>; no phrases, no speech context.
    /// </summary>
    public unsafe IAsrStream OpenAsr(IReadOnlyList<string> phrases, float boost)
    {
        ArgumentNullException.ThrowIfNull(phrases);
        ObjectDisposedException.ThrowIf(this.recognizer == 0, this);
        // Slots stay null until converted, so the finally block can free a partly filled array
        // when a conversion throws.
        var utf8 = new byte*[phrases.Count];
        try
        {
            for (var i = 0; i < utf8.Length; i++)
            {
                utf8[i] = Utf8StringMarshaller.ConvertToUnmanaged(phrases[i]);
            }

            fixed (byte** list = utf8)
            {
                var context = NemoConfig.SpeechContext(list, utf8.Length, boost);
                var options = NemoNative.RecognitionOptionsDefault();
                // With no phrases, null is passed instead of an empty context, so the stream opens
                // without one.
                NemoConfig.ApplyStreamOptions(ref options, utf8.Length > 0 ? &context : null);
                nint stream = 0;
                Check(NemoNative.AsrStreamingRecognize(this.recognizer, &options, &stream));
                return new AsrStream(stream);
            }
        }
        finally
        {
            foreach (var phrase in utf8)
            {
                Utf8StringMarshaller.Free(phrase);
            }
        }
    }
}
