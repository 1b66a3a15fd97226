// Stand-in for the game's server reached through DoJa's HttpConnection (com.nttdocomo.io).
// The server is not rebuilt: what is posted is kept in a local folder and answered from it.
// The folder is a setting: TRAIN_SERVER_DIR, else "server" beside the program.
// A post is the game's header line "id=…&pass=…&apl=…&cmd=…&prm=…\r\n" and its data; the whole post
// is kept as <folder>/<id>.<cmd> and the answer is "OK <bytes kept>\r\n" ("NG\r\n" without an id).
using System;
using System.IO;
using System.Text;

namespace com.nttdocomo.io
{
    public class HttpConnection
    {
        public static string m_sFolder = Environment.GetEnvironmentVariable("TRAIN_SERVER_DIR")
            ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server");
        public string m_sURL;
        public MemoryStream m_msPost = new MemoryStream();
        public MemoryStream m_msAnswer = new MemoryStream();

        public HttpConnection(string url) { m_sURL = url; }

        public Stream openOutputStream() { return m_msPost; }

        public void connect()
        {
            byte[] post = m_msPost.ToArray();
            int n = 0;
            while (n + 1 < post.Length && !(post[n] == 13 && post[n + 1] == 10)) n++;
            string id = "", cmd = "";
            foreach (string kv in Encoding.ASCII.GetString(post, 0, n).Split('&'))
            {
                if (kv.StartsWith("id=")) id = kv.Substring(3);
                if (kv.StartsWith("cmd=")) cmd = kv.Substring(4);
            }
            string ans = "NG\r\n";
            if (id.Length > 0)
            {
                Directory.CreateDirectory(m_sFolder);
                File.WriteAllBytes(Path.Combine(m_sFolder, id + "." + cmd), post);
                ans = "OK " + post.Length + "\r\n";
            }
            m_msAnswer = new MemoryStream(Encoding.ASCII.GetBytes(ans));
        }

        public InputStream openInputStream() { return new InputStream(m_msAnswer); }

        public void close() { }
    }
}
