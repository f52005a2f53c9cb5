using System;
using System.IO;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Files.Readers.TokenFileReader
{
    /// <summary>
    /// Reads a text file as a stream of tokens separated by spaces, tabs and line breaks.
    /// </summary>
    public class TokenFileReader : IDisposable
    {
        private StreamReader _reader;
        private string[] _tokens = new string[0];
        private int _next;

        /// <summary>
        /// The 1-based line of the last token read.
        /// </summary>
        public int Line { get; private set; }

        /// <summary>
        /// The 1-based position of the last token read within its line.
        /// </summary>
        public int Token { get; private set; }

        private TokenFileReader(string fileName)
        {
            _reader = new StreamReader(fileName);
        }

        public static TokenFileReader Open(string fileName)
        {
            return new TokenFileReader(fileName);
        }

        /// <summary>
        /// The next token, or null at the end of the file.
        /// </summary>
        public string GetNextToken()
        {
            while (_next >= _tokens.Length)
            {
                var line = _reader.ReadLine();
                if (line == null)
                {
                    return null;
                }
                Line++;
                _tokens = line.Tokenize();
                _next = 0;
            }
            Token = _next + 1;
            return _tokens[_next++];
        }

        public void SeekToBegin()
        {
            _reader.BaseStream.Seek(0, SeekOrigin.Begin);
            _reader.DiscardBufferedData();
            _tokens = new string[0];
            _next = 0;
            Line = 0;
            Token = 0;
        }

        public void Close()
        {
            _reader?.Dispose();
            _reader = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
