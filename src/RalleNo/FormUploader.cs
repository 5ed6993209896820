/*
 * Sends a multipart/form-data POST built from a list of parts. Upload gives each part the shared
 * boundary and sets the request headers and length. It then writes a separator, the parts with
 * separators between them, and a closing footer. ContentLength adds up the same pieces, so the
 * declared length matches the bytes written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;

namespace RalleNo {
  class FormUploader {
    public List<MimePart> Parts = new List<MimePart>();
    public string Boundary;
    byte[] sep;
    byte[] foot;

    public FormUploader() {
      Boundary = "----------" + DateTime.Now.Ticks.ToString("x");
    }

    public long ContentLength {
      get {
        // Counts one separator before the first part and one between each pair, with none after
        // the last; three parts give three separators.
        long result = Separator.Length;
        int i = 0;
        foreach (MimePart part in Parts) {
          result += part.Size;
          if (i < Parts.Count - 1) {
            result += Separator.Length;
          }
          ++i;
        }
        result += Footer.Length;
        return result;
      }
    }

    private byte[] Separator {
      get {
        // Cached on first use, so later changes to Boundary do not reach it.
        if (sep == null) {
          sep = Encoding.UTF8.GetBytes("--" + Boundary + "\r\n");
        }
        return sep;
      }
    }

    private byte[] Footer {
      get {
        if (foot == null) {
          foot = Encoding.UTF8.GetBytes("--" + Boundary + "--\r\n");
        }
        return foot;
      }
    }

    public HttpWebResponse Upload(HttpWebRequest req) {
      foreach (MimePart part in Parts) {
        part.Boundary = Boundary;
      }
      req.ContentType = "multipart/form-data; boundary=" + Boundary;
      req.Method = "POST";
      req.ContentLength = ContentLength;

      using (Stream stream = req.GetRequestStream()) {
        stream.Write(Separator, 0, Separator.Length);
        int i = 0;
        foreach (MimePart part in Parts) {
          part.Write(stream);
          if (i < Parts.Count - 1) {
            stream.Write(Separator, 0, Separator.Length);
          }
          ++i;
        }
        stream.Write(Footer, 0, Footer.Length);
      }
      return (HttpWebResponse)req.GetResponse();
    }
  }
}
