// Stand-in for Unity's engine (not Unity): web requests that read local files, and MP3 clips.
using System;
using System.Collections.Generic;
using System.IO;
using NLayer;

namespace UnityEngine.Networking
{
    // Reads the file at url (a path or a file:// URI) at once when sent
    public class UnityWebRequest : IDisposable
    {
        public string url;
        public DownloadHandler downloadHandler;
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                // Unlike Unity, which sends the request asynchronously over the network, this
                // reads the file at once, so the request is already done when this returns. A url
                // that does not start with file: is read as a plain path.
                string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                byte[] bytes = File.ReadAllBytes(path);
                if (downloadHandler != null)
                    downloadHandler.data = bytes;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = "Cannot read " + url + ": " + e.Message;
            }
            isDone = true;
            return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true };
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        // Lets go of the handler and the data it holds
        public void Dispose()
        {
            downloadHandler = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string uri;
        AudioClip clip;
        bool decoded;

        /// <summary>
        /// audioType is ignored and the data is always decoded as MP3, while Unity chooses the
        /// decoder from it.
        /// </summary>
        public DownloadHandlerAudioClip(string uri, AudioType audioType)
        {
            this.uri = uri;
        }

        // The clip decoded from MP3, or null where the data is not MP3
        public AudioClip audioClip
        {
            get
            {
                if (!decoded && data != null)
                {
                    decoded = true;
                    clip = Decode(data, Path.GetFileName(uri));
                }
                return clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
        }

        static AudioClip Decode(byte[] bytes, string name)
        {
            try
            {
                using (MpegFile mp3 = new MpegFile(new MemoryStream(bytes)))
                {
                    int channels = mp3.Channels;
                    List<float> all = new List<float>();
                    float[] buffer = new float[8192];
                    int n;
                    while ((n = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0)
                        all.AddRange(new ArraySegment<float>(buffer, 0, n));
                    if (channels <= 0 || all.Count < channels)
                        return null;
                    AudioClip clip = AudioClip.Create(name, all.Count / channels, channels, mp3.SampleRate, false);
                    clip.SetData(all.ToArray(), 0);
                    return clip;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }
}
