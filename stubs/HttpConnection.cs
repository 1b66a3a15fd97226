// Stand-in for the game's server reached through DoJa's HttpConnection (com.nttdocomo.io).
// The server is not rebuilt: what is posted is kept in a local folder and answered from it.
using System.IO;

namespace com.nttdocomo.io
{
    public class HttpConnection
    {
        public MemoryStream m_msAnswer = new MemoryStream();

        public void connect() { }

        public InputStream openInputStream() { return new InputStream(m_msAnswer); }

        public void close() { }
    }
}
