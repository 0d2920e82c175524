/*
 * Stand-in for NVIDIA NeMo's speech library (nemo_speech_asr_c), which these
 * machines cannot have. It exports the nemo_speech_* functions that
 * AlviVik.Engine's NemoNative calls, with the same structs, and does the work
 * with what Debian has:
 *   - recognition: pocketsphinx 5prealpha (libpocketsphinx, pocketsphinx-en-us),
 *     one decoder a stream, utterances cut by an energy endpointer, interim
 *     results while an utterance runs, words with their times in ms;
 *   - diarization: 8 speaker rows, 10 ms frames, the frame's speech energy on
 *     speaker 0 and nothing on the others.
 * The "model" files it loads are small text files (stubs/models) naming the
 * pocketsphinx model parts, so a damaged or foreign file fails to load.
 */
#define _GNU_SOURCE
#include <math.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#include <pocketsphinx.h>
#include <sphinxbase/err.h>

#define API __attribute__((visibility("default")))

typedef enum
{
    NEMO_OK = 0,
    NEMO_INVALID_ARGUMENT = 1,
    NEMO_OUT_OF_MEMORY = 2,
    NEMO_RUNTIME = 3,
} nemo_status;

/* The structs as NemoNative lays them out (LayoutKind.Sequential). */
typedef struct
{
    size_t size;
    const char **phrases;
    size_t phrase_count;
    float boost;
} asr_speech_context;

typedef struct
{
    size_t size;
    const char *request_id;
    const char *language_code;
    uint8_t interim_results;
    uint8_t enable_word_time_offsets;
    uint8_t enable_automatic_punctuation;
    uint8_t verbatim_transcripts;
    uint8_t profanity_filter;
    int32_t stop_history_eou_ms;
    const asr_speech_context *speech_contexts;
    size_t speech_context_count;
    int32_t max_alternatives;
    uint8_t enable_speaker_diarization;
    int32_t max_speaker_count;
} asr_recognition_options;

typedef struct
{
    size_t size;
    const char *path;
    const char *name;
} asr_model_config;

typedef struct
{
    size_t size;
    const void *backend;
    const asr_model_config *model;
    const void *streaming;
    const void *decoder;
    const void *vad;
    const void *endpointing;
    const void *postproc;
    const void *diar;
    const void *batching;
} asr_recognizer_config;

typedef struct
{
    size_t size;
    const char *model_path;
    int32_t gpu;
    const char *preset;
    int32_t chunk_frames;
    int32_t right_context_frames;
    int32_t left_context_frames;
    int32_t fifo_frames;
    int32_t spkcache_frames;
    int32_t update_period_frames;
} diar_model_config;

enum
{
    RATE = 16000,
    FRAME = 160,                  /* 10 ms */
    END_SILENCE = RATE / 2,       /* 0.5 s of quiet after speech ends an utterance */
    IDLE_RESTART = RATE * 2,      /* an utterance with no speech is restarted after 2 s */
    MAX_UTTERANCE = RATE * 20,    /* and one with speech is cut at 20 s */
    SPEAKERS = 8,
};

static const char *KnownPreset = "v3-streaming";

static __thread char last_error[512];

static nemo_status fail(nemo_status status, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf(last_error, sizeof last_error, format, args);
    va_end(args);
    return status;
}

API const char *nemo_speech_asr_last_error(void)
{
    return last_error;
}

/* The frame's speech energy as a probability: 0.5 at -40 dBFS, 0 at -50, 1 at -30. */
static float speech_probability(const float *samples, size_t n)
{
    double sum = 0;
    for (size_t i = 0; i < n; i++)
        sum += (double)samples[i] * samples[i];
    double db = 20 * log10(sqrt(sum / (n ? n : 1)) + 1e-12);
    double p = (db + 50) / 20;
    return (float)(p < 0 ? 0 : p > 1 ? 1 : p);
}

/* Reads "key value" lines of a stand-in model file whose first line after its
   '#' comments is magic. */
static nemo_status read_model(const char *path, const char *magic, const char **keys, char (*values)[1024], int count)
{
    if (!path || !*path)
        return fail(NEMO_INVALID_ARGUMENT, "a model path is required");
    FILE *f = fopen(path, "r");
    if (!f)
        return fail(NEMO_RUNTIME, "cannot open model %s", path);
    char line[1200];
    int ok;
    while ((ok = fgets(line, sizeof line, f) != NULL) && line[0] == '#')
        ;
    ok = ok && strncmp(line, magic, strlen(magic)) == 0;
    while (ok && fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\r\n")] = 0;
        for (int i = 0; i < count; i++)
        {
            size_t k = strlen(keys[i]);
            if (strncmp(line, keys[i], k) == 0 && line[k] == ' ')
                snprintf(values[i], 1024, "%s", line + k + 1);
        }
    }
    fclose(f);
    if (!ok)
        return fail(NEMO_RUNTIME, "%s is not a %s model", path, magic);
    for (int i = 0; i < count; i++)
        if (!values[i][0])
            return fail(NEMO_RUNTIME, "model %s has no %s", path, keys[i]);
    return NEMO_OK;
}

/* ---- recognizer ---------------------------------------------------------- */

typedef struct
{
    char parts[3][1024]; /* hmm, lm, dict */
    pthread_mutex_t lock;
    ps_decoder_t *spare; /* one decoder kept for the next stream */
} recognizer;

typedef struct result
{
    int final;
    size_t count;
    char **words;
    int32_t *start_ms;
    int32_t *end_ms;
    struct result *next;
} result;

typedef struct
{
    recognizer *owner;
    ps_decoder_t *ps;
    int in_utterance;
    int64_t utt_samples;
    int64_t quiet;       /* samples since the last speech frame */
    int speech_seen;
    int interim_shown;
    char *last_hyp;
    int finished;
    result *head, *tail;
} asr_stream;

static ps_decoder_t *new_decoder(recognizer *r)
{
    cmd_ln_t *config = cmd_ln_init(NULL, ps_args(), TRUE,
        "-hmm", r->parts[0], "-lm", r->parts[1], "-dict", r->parts[2],
        "-remove_silence", "no", "-logfn", "/dev/null", NULL);
    if (!config)
        return NULL;
    ps_decoder_t *ps = ps_init(config);
    cmd_ln_free_r(config);
    return ps;
}

API asr_recognition_options nemo_speech_asr_recognition_options_default(void)
{
    asr_recognition_options o;
    memset(&o, 0, sizeof o);
    o.size = sizeof o;
    o.interim_results = 1;
    o.enable_word_time_offsets = 1;
    o.max_alternatives = 1;
    return o;
}

API nemo_status nemo_speech_asr_create(const asr_recognizer_config *config, recognizer **out)
{
    if (!config || !out || !config->model)
        return fail(NEMO_INVALID_ARGUMENT, "a recognizer config with a model is required");
    static const char *keys[] = { "hmm", "lm", "dict" };
    recognizer *r = calloc(1, sizeof *r);
    if (!r)
        return fail(NEMO_OUT_OF_MEMORY, "out of memory");
    nemo_status status = read_model(config->model->path, "alvivik-standin-asr", keys, r->parts, 3);
    if (status != NEMO_OK)
    {
        free(r);
        return status;
    }
    err_set_logfp(NULL);
    r->spare = new_decoder(r);
    if (!r->spare)
    {
        free(r);
        return fail(NEMO_RUNTIME, "pocketsphinx could not load %s", config->model->path);
    }
    pthread_mutex_init(&r->lock, NULL);
    *out = r;
    return NEMO_OK;
}

API void nemo_speech_asr_destroy(recognizer *r)
{
    if (!r)
        return;
    if (r->spare)
        ps_free(r->spare);
    pthread_mutex_destroy(&r->lock);
    free(r);
}

API nemo_status nemo_speech_asr_streaming_recognize(recognizer *r, const asr_recognition_options *options, asr_stream **out)
{
    if (!r || !out)
        return fail(NEMO_INVALID_ARGUMENT, "a recognizer and an out pointer are required");
    (void)options; /* phrases and punctuation are not something pocketsphinx takes */
    asr_stream *s = calloc(1, sizeof *s);
    if (!s)
        return fail(NEMO_OUT_OF_MEMORY, "out of memory");
    pthread_mutex_lock(&r->lock);
    s->ps = r->spare;
    r->spare = NULL;
    pthread_mutex_unlock(&r->lock);
    if (!s->ps)
        s->ps = new_decoder(r);
    if (!s->ps)
    {
        free(s);
        return fail(NEMO_RUNTIME, "pocketsphinx could not open a decoder");
    }
    if (ps_start_stream(s->ps) < 0)
    {
        ps_free(s->ps);
        free(s);
        return fail(NEMO_RUNTIME, "pocketsphinx would not start a stream");
    }
    s->owner = r;
    *out = s;
    return NEMO_OK;
}

static char *word_of(const char *w)
{
    size_t n = strcspn(w, "(");
    char *copy = malloc(n + 1);
    if (copy)
    {
        memcpy(copy, w, n);
        copy[n] = 0;
    }
    return copy;
}

static void free_result(result *x)
{
    if (!x)
        return;
    for (size_t i = 0; i < x->count; i++)
        free(x->words[i]);
    free(x->words);
    free(x->start_ms);
    free(x->end_ms);
    free(x);
}

/* The decoder's current best words; its frames count from the stream's start. */
static result *words_now(asr_stream *s, int final)
{
    result *x = calloc(1, sizeof *x);
    if (!x)
        return NULL;
    x->final = final;
    size_t cap = 0;
    for (ps_seg_t *seg = ps_seg_iter(s->ps); seg; seg = ps_seg_next(seg))
    {
        const char *w = ps_seg_word(seg);
        if (!w || w[0] == '<' || w[0] == '[')
            continue;
        if (x->count == cap)
        {
            cap = cap ? cap * 2 : 16;
            x->words = realloc(x->words, cap * sizeof *x->words);
            x->start_ms = realloc(x->start_ms, cap * sizeof *x->start_ms);
            x->end_ms = realloc(x->end_ms, cap * sizeof *x->end_ms);
        }
        int sf, ef;
        ps_seg_frames(seg, &sf, &ef);
        x->words[x->count] = word_of(w);
        x->start_ms[x->count] = sf * 10;
        x->end_ms[x->count] = (ef + 1) * 10;
        x->count++;
    }
    return x;
}

static void queue(asr_stream *s, result *x)
{
    if (!x)
        return;
    if (s->tail)
        s->tail->next = x;
    else
        s->head = x;
    s->tail = x;
}

static void end_utterance(asr_stream *s, int emit)
{
    ps_end_utt(s->ps);
    if (emit)
    {
        result *x = words_now(s, 1);
        /* A final with no words still clears an interim already shown. */
        if (x && (x->count > 0 || s->interim_shown))
            queue(s, x);
        else
            free_result(x);
    }
    s->in_utterance = 0;
    free(s->last_hyp);
    s->last_hyp = NULL;
}

API nemo_status nemo_speech_asr_stream_push_f32(asr_stream *s, const float *samples, size_t count, int32_t rate)
{
    if (!s || (!samples && count))
        return fail(NEMO_INVALID_ARGUMENT, "a stream and samples are required");
    if (rate != RATE)
        return fail(NEMO_INVALID_ARGUMENT, "audio must be 16000 Hz, not %d", rate);
    if (s->finished)
        return fail(NEMO_INVALID_ARGUMENT, "the stream is finished");
    int16_t pcm[FRAME];
    for (size_t at = 0; at < count; at += FRAME)
    {
        size_t n = count - at < FRAME ? count - at : FRAME;
        if (!s->in_utterance)
        {
            if (ps_start_utt(s->ps) < 0)
                return fail(NEMO_RUNTIME, "pocketsphinx would not start an utterance");
            s->in_utterance = 1;
            s->utt_samples = s->quiet = 0;
            s->speech_seen = s->interim_shown = 0;
        }
        for (size_t i = 0; i < n; i++)
        {
            float v = samples[at + i] * 32767.0f;
            pcm[i] = (int16_t)(v > 32767 ? 32767 : v < -32768 ? -32768 : v);
        }
        if (ps_process_raw(s->ps, pcm, n, FALSE, FALSE) < 0)
            return fail(NEMO_RUNTIME, "pocketsphinx failed on the audio");
        s->utt_samples += n;
        if (speech_probability(samples + at, n) > 0.5f)
        {
            s->speech_seen = 1;
            s->quiet = 0;
        }
        else
            s->quiet += n;

        if (s->speech_seen && (s->quiet >= END_SILENCE || s->utt_samples >= MAX_UTTERANCE))
            end_utterance(s, 1);
        else if (!s->speech_seen && s->utt_samples >= IDLE_RESTART)
            end_utterance(s, 0);
    }
    if (s->in_utterance && s->speech_seen)
    {
        const char *hyp = ps_get_hyp(s->ps, NULL);
        if (hyp && *hyp && (!s->last_hyp || strcmp(hyp, s->last_hyp) != 0))
        {
            free(s->last_hyp);
            s->last_hyp = strdup(hyp);
            result *x = words_now(s, 0);
            if (x && x->count > 0)
            {
                queue(s, x);
                s->interim_shown = 1;
            }
            else
                free_result(x);
        }
    }
    return NEMO_OK;
}

API nemo_status nemo_speech_asr_stream_next(asr_stream *s, result **out)
{
    if (!s || !out)
        return fail(NEMO_INVALID_ARGUMENT, "a stream and an out pointer are required");
    *out = s->head;
    if (s->head)
    {
        s->head = s->head->next;
        if (!s->head)
            s->tail = NULL;
        (*out)->next = NULL;
    }
    return NEMO_OK;
}

API nemo_status nemo_speech_asr_stream_finish(asr_stream *s)
{
    if (!s)
        return fail(NEMO_INVALID_ARGUMENT, "a stream is required");
    if (s->in_utterance)
        end_utterance(s, s->speech_seen);
    s->finished = 1;
    return NEMO_OK;
}

API void nemo_speech_asr_stream_close(asr_stream *s)
{
    if (!s)
        return;
    if (s->in_utterance)
        ps_end_utt(s->ps);
    while (s->head)
    {
        result *next = s->head->next;
        free_result(s->head);
        s->head = next;
    }
    free(s->last_hyp);
    recognizer *r = s->owner;
    pthread_mutex_lock(&r->lock);
    if (!r->spare)
    {
        r->spare = s->ps;
        s->ps = NULL;
    }
    pthread_mutex_unlock(&r->lock);
    if (s->ps)
        ps_free(s->ps);
    free(s);
}

API uint8_t nemo_speech_asr_result_is_final(const result *x)
{
    return x && x->final;
}

API size_t nemo_speech_asr_result_word_count(const result *x, size_t alt)
{
    return x && alt == 0 ? x->count : 0;
}

API const char *nemo_speech_asr_result_word_text(const result *x, size_t alt, size_t i)
{
    return x && alt == 0 && i < x->count ? x->words[i] : NULL;
}

API int32_t nemo_speech_asr_result_word_start_time(const result *x, size_t alt, size_t i)
{
    return x && alt == 0 && i < x->count ? x->start_ms[i] : 0;
}

API int32_t nemo_speech_asr_result_word_end_time(const result *x, size_t alt, size_t i)
{
    return x && alt == 0 && i < x->count ? x->end_ms[i] : 0;
}

API void nemo_speech_asr_result_destroy(result *x)
{
    free_result(x);
}

/* ---- diarizer ------------------------------------------------------------ */

typedef struct
{
    int speakers;
    double seconds_per_frame;
} diar_model;

typedef struct
{
    float carry[FRAME];
    size_t carried;
    float *probs;   /* SPEAKERS floats a frame, every frame kept */
    int64_t frames;
    int64_t capacity;
    int finished;
} diar_stream;

API nemo_status nemo_speech_diar_create(const diar_model_config *config, diar_model **out)
{
    if (!config || !out)
        return fail(NEMO_INVALID_ARGUMENT, "a diarizer config is required");
    if (config->preset && *config->preset && strcmp(config->preset, KnownPreset) != 0)
        return fail(NEMO_INVALID_ARGUMENT, "unknown diarizer preset \"%s\"", config->preset);
    static const char *keys[] = { "speakers", "seconds_per_frame" };
    char values[2][1024] = { { 0 } };
    nemo_status status = read_model(config->model_path, "alvivik-standin-diar", keys, values, 2);
    if (status != NEMO_OK)
        return status;
    diar_model *m = calloc(1, sizeof *m);
    if (!m)
        return fail(NEMO_OUT_OF_MEMORY, "out of memory");
    m->speakers = atoi(values[0]);
    m->seconds_per_frame = atof(values[1]);
    *out = m;
    return NEMO_OK;
}

API void nemo_speech_diar_destroy(diar_model *m)
{
    free(m);
}

API int32_t nemo_speech_diar_num_speakers(const diar_model *m)
{
    return m ? m->speakers : 0;
}

API double nemo_speech_diar_seconds_per_frame(const diar_model *m)
{
    return m ? m->seconds_per_frame : 0;
}

API nemo_status nemo_speech_diar_stream_open(diar_model *m, diar_stream **out)
{
    if (!m || !out)
        return fail(NEMO_INVALID_ARGUMENT, "a diarizer and an out pointer are required");
    *out = calloc(1, sizeof **out);
    return *out ? NEMO_OK : fail(NEMO_OUT_OF_MEMORY, "out of memory");
}

static nemo_status add_frame(diar_stream *s, const float *samples)
{
    if (s->frames == s->capacity)
    {
        int64_t capacity = s->capacity ? s->capacity * 2 : 1024;
        float *grown = realloc(s->probs, (size_t)capacity * SPEAKERS * sizeof *grown);
        if (!grown)
            return fail(NEMO_OUT_OF_MEMORY, "out of memory");
        s->probs = grown;
        s->capacity = capacity;
    }
    float *row = s->probs + s->frames * SPEAKERS;
    memset(row, 0, SPEAKERS * sizeof *row);
    row[0] = speech_probability(samples, FRAME);
    s->frames++;
    return NEMO_OK;
}

API nemo_status nemo_speech_diar_stream_push_f32(diar_stream *s, const float *samples, size_t count, int32_t rate)
{
    if (!s || (!samples && count))
        return fail(NEMO_INVALID_ARGUMENT, "a stream and samples are required");
    if (rate != RATE)
        return fail(NEMO_INVALID_ARGUMENT, "audio must be 16000 Hz, not %d", rate);
    if (s->finished)
        return fail(NEMO_INVALID_ARGUMENT, "the stream is finished");
    for (size_t i = 0; i < count; i++)
    {
        s->carry[s->carried++] = samples[i];
        if (s->carried == FRAME)
        {
            s->carried = 0;
            nemo_status status = add_frame(s, s->carry);
            if (status != NEMO_OK)
                return status;
        }
    }
    return NEMO_OK;
}

API nemo_status nemo_speech_diar_stream_finish(diar_stream *s)
{
    if (!s)
        return fail(NEMO_INVALID_ARGUMENT, "a stream is required");
    nemo_status status = NEMO_OK;
    if (s->carried > 0)
    {
        memset(s->carry + s->carried, 0, (FRAME - s->carried) * sizeof(float));
        s->carried = 0;
        status = add_frame(s, s->carry);
    }
    s->finished = 1;
    return status;
}

API void nemo_speech_diar_stream_close(diar_stream *s)
{
    if (!s)
        return;
    free(s->probs);
    free(s);
}

API int64_t nemo_speech_diar_frame_count(const diar_stream *s)
{
    return s ? s->frames : 0;
}

API int64_t nemo_speech_diar_frame_probs_start(const diar_stream *s)
{
    (void)s;
    return 0;
}

API nemo_status nemo_speech_diar_frame_probs(const diar_stream *s, float *out, size_t capacity)
{
    if (!s || !out)
        return fail(NEMO_INVALID_ARGUMENT, "a stream and a buffer are required");
    size_t need = (size_t)s->frames * SPEAKERS;
    if (capacity < need)
        return fail(NEMO_INVALID_ARGUMENT, "%zu floats do not hold %zu", capacity, need);
    memcpy(out, s->probs, need * sizeof *out);
    return NEMO_OK;
}
