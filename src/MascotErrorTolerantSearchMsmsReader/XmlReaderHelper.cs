/*
 * Wraps an XmlReader with helpers for skipping to elements, required attributes and subtrees.
 * ReadSubtree returns a new helper over the child reader; closing that helper leaves the parent
 * reader on the element's end tag.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MascotErrorTolerantSearchMsmsReader
{
    public sealed class XmlReaderHelper : IDisposable
    {
        private readonly XmlReader reader;

        public XmlReaderHelper(Stream stream, XmlNameTable nt, bool closeInput)
            : this(CreateReader(stream, nt, closeInput))
        {
        }

        private XmlReaderHelper(XmlReader reader)
        {
            this.reader = reader;
        }

        ~XmlReaderHelper()
        {
            Close();
        }

        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }

        private static XmlReader CreateReader(Stream stream, XmlNameTable nt,
            bool closeInput)
        {
            // Passing the caller's NameTable makes element names come back as the same atomized
            // string instances the caller added.
            var settings = new XmlReaderSettings
            {
                CloseInput = closeInput,
                NameTable = nt
            };
            return XmlReader.Create(stream, settings);
        }

        public bool ReadToNextStartElement()
        {
            // Read is called before the check, so a reader already on an element moves past it.
            // Text, whitespace, comments and end tags are skipped, and false means the input is
            // exhausted.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    return true;
                }
            }
            return false;
        }

        public string GetRequiredAttribute(string attributeName)
        {
            string result = reader.GetAttribute(attributeName);
            if (result == null)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Missing required attribute '{0}'", attributeName);
                throw new InvalidOperationException(message);
            }
            return result;
        }

        public object LocalNameObject
        {
            // Returned as object so that callers' == compares by reference against atoms from the
            // shared NameTable rather than by string contents.
            get { return reader.LocalName; }
        }

        public void Close()
        {
            reader.Close();
        }

        public XmlReaderHelper ReadSubtree()
        {
            return new XmlReaderHelper(reader.ReadSubtree());
        }

        public XmlReader Reader
        {
            get { return reader; }
        }
    }
}
