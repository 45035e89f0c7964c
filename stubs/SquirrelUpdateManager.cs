// Stand-in for Squirrel's UpdateManager (not served by any registry), with its own simple format:
// the update source (a local folder or an http(s) URL) holds a text file "RELEASES" listing one
// release per line as the file name of a zip package "<packageId>-<version>.zip" (blank lines and
// lines of other package ids are ignored). The app is installed per user in
// RootAppDirectory = %LocalAppData%\<packageId>, each version in a subfolder "app-<version>".
// UpdateApp installs the highest listed version above the highest installed one (none -> 0.0) by
// fetching its zip and extracting it into RootAppDirectory\app-<version>; null when nothing is newer.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace Squirrel
{
    public class ReleaseEntry
    {
        public Version Version { get; set; }
    }

    public class UpdateManager : IDisposable
    {
        private readonly string _source;
        private readonly string _packageId;
        private HttpClient _http;

        public UpdateManager(string urlOrPath, string packageId)
        {
            _source = urlOrPath;
            _packageId = packageId;
            RootAppDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), packageId);
        }

        public string RootAppDirectory { get; private set; }

        public async Task<ReleaseEntry> UpdateApp(Action<int> progress)
        {
            Version current = new Version(0, 0);
            if (Directory.Exists(RootAppDirectory))
            {
                foreach (string dir in Directory.GetDirectories(RootAppDirectory, "app-*"))
                {
                    Version installed;
                    if (Version.TryParse(Path.GetFileName(dir).Substring(4), out installed) && installed > current)
                    {
                        current = installed;
                    }
                }
            }

            Version best = null;
            string bestFile = null;
            string prefix = _packageId + "-";
            using (StreamReader reader = new StreamReader((await OpenAsync("RELEASES")).Item1))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    Version version;
                    if (!line.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || !line.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)
                        || !Version.TryParse(line.Substring(prefix.Length, line.Length - prefix.Length - 4), out version))
                    {
                        continue;
                    }
                    if (version > current && (best == null || version > best))
                    {
                        best = version;
                        bestFile = line;
                    }
                }
            }
            if (best == null)
            {
                return null;
            }

            string zipPath = Path.GetTempFileName();
            try
            {
                progress(0);
                Tuple<Stream, long> opened = await OpenAsync(bestFile);
                long length = opened.Item2;
                using (Stream source = opened.Item1)
                using (FileStream target = File.Create(zipPath))
                {
                    byte[] buffer = new byte[81920];
                    long done = 0;
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, read);
                        done += read;
                        if (length > 0)
                        {
                            progress((int)(done * 100 / length));
                        }
                    }
                }
                string appDir = Path.Combine(RootAppDirectory, "app-" + best);
                Directory.CreateDirectory(appDir);
                ZipFile.ExtractToDirectory(zipPath, appDir, true);
                progress(100);
            }
            finally
            {
                File.Delete(zipPath);
            }
            return new ReleaseEntry { Version = best };
        }

        public void Dispose()
        {
            if (_http != null)
            {
                _http.Dispose();
                _http = null;
            }
        }

        // A file of the update source, read from the folder or downloaded from the URL, with its
        // length in bytes (-1 when unknown).
        private async Task<Tuple<Stream, long>> OpenAsync(string fileName)
        {
            if (_source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || _source.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                if (_http == null)
                {
                    _http = new HttpClient();
                }
                HttpResponseMessage response = await _http.GetAsync(_source.TrimEnd('/') + "/" + fileName, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                long length = response.Content.Headers.ContentLength ?? -1;
                return Tuple.Create(await response.Content.ReadAsStreamAsync(), length);
            }
            FileStream file = File.OpenRead(Path.Combine(_source, fileName));
            return Tuple.Create((Stream)file, file.Length);
        }
    }
}
