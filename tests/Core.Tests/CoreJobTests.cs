/*
 * Tests for shared core services: storing and loading data objects in memory storage, a logging
 * chain that filters by severity and writes to a file or a TCP log server, text and log-message
 * encryption, and tolerant comparison of number sequences. Platform services come from small local
 * classes registered with ServiceLocator before the code that needs them runs. Files puts every
 * file under a fresh temporary folder, and AesProvider supplies AES crypto streams.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Welsarex.Core.Cryptography;
using Welsarex.Core.Data;
using Welsarex.Core.Data.Storage;
using Welsarex.Core.Diagnostics.Events;
using Welsarex.Core.Diagnostics.Loggers;
using Welsarex.Core.Math;
using Welsarex.Core.Services;
using Xunit;

public class CoreJobTests
{
    /// <summary>
    /// Data contract attributes let the storage serialize Text along with the identity inherited
    /// from BaseDataObject.
    /// </summary>
    [DataContract]
    public class Note : BaseDataObject
    {
        [DataMember] public string Text { get; set; }
    }

    class Files : IFileServicesProvider
    {
        /// <summary>
        /// A new GUID folder per instance keeps test runs from sharing log files; the test deletes
        /// it once done.
        /// </summary>
        public string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// FileShare.ReadWrite lets the test open the log for reading while the writer still holds
        /// it open.
        /// </summary>
        public Stream GetAppendFileStream(string f) => new FileStream(f, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
        /// <summary>
        /// Ignores the special folder argument and creates the subfolder on demand, so GetPath
        /// always returns a path whose directory exists.
        /// </summary>
        public string GetPath(SpecialFolder r, string folder, string file) => Path.Combine(Directory.CreateDirectory(Path.Combine(Root, folder)).FullName, file);
    }

    class AesProvider : ICryptoStreamProvider
    {
        /// <summary>
        /// A new Aes instance is created per stream, with the key and IV handed in by the caller.
        /// </summary>
        public Stream GetReadStream(MemoryStream ms, byte[] k, byte[] iv) => new CryptoStream(ms, Aes.Create().CreateDecryptor(k, iv), CryptoStreamMode.Read);
        public Stream GetWriteStream(MemoryStream ms, byte[] k, byte[] iv) => new CryptoStream(ms, Aes.Create().CreateEncryptor(k, iv), CryptoStreamMode.Write);
    }

    /// <summary>
    /// Each combination of Pack and Encrypt gives stored bytes with a different first character, so
    /// the raw check shows which transformations were applied.
    /// </summary>
    [Theory]
    [InlineData(false, false, '<')]
    [InlineData(true, false, '-')]
    [InlineData(false, true, '?')]
    [InlineData(true, true, '!')]
    public void MemoryStorageGivesBackWhatWasStored(bool pack, bool encrypt, char firstByte)
    {
        var storage = new MemoryDataStorage { Pack = pack, Encrypt = encrypt };
        var note = new Note { Text = "battery low" };
        storage.Store(note);

        // Loading by Identity must bring back the same text and the same identity, whatever Pack
        // and Encrypt do to the stored bytes.
        var loaded = storage.Load<Note>(note.Identity);
        Assert.Equal("battery low", loaded.Text);
        Assert.Equal(note.Identity, loaded.Identity);
        Assert.Equal(firstByte, (char)storage.LoadRawData(typeof(Note), note.Identity)[0]);
        // QueryInfo with null returns one entry per stored item; with exactly one note stored,
        // that entry must carry an ItemHash value.
        Assert.NotNull(Assert.Single(storage.QueryInfo<Note>(null)).InformationValues.GetValue("ItemHash"));
    }

    [Fact]
    public void LoggerChainWritesEntriesAtOrAboveTheFilterLevelToTheFile()
    {
        var files = new Files();
        // FileWriterBlock gets its file path from the registered provider, so the registration has
        // to come before the writer is created.
        ServiceLocator.Register<IFileServicesProvider>(files);
        var filter = new SeverityFilterBlock(SeverityLevel.Info);
        var writer = new FileWriterBlock("app.log");
        // Entries flow filter to writer; the filter passes only Info and higher, so Debug is
        // dropped and Warning is written.
        writer.SubscribeTo(filter);

        filter.Debug("Scanner", "dropped");
        // The format arguments are applied before writing, so the file holds "found 2 processors",
        // not the placeholder.
        filter.Warning("Scanner", "found {0} processors", 2);

        using var read = new StreamReader(new FileStream(writer.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        var text = read.ReadToEnd();
        Assert.Contains("| Warning | Scanner | 0 | found 2 processors", text);
        Assert.DoesNotContain("dropped", text);
        Directory.Delete(files.Root, true);
    }

    [Fact]
    public void LogIoBlockSendsTheEntryOverTcp()
    {
        // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint for
        // the block.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var block = new LogIOClientBlock("phone", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        // The entry is sent when logged, before the listener accepts, so the connection waits in
        // the listener's backlog until AcceptTcpClient.
        block.Error("Remote", "volume {0}", 7);

        using var client = listener.AcceptTcpClient();
        // A five-second receive timeout makes ReadLine fail rather than hang if no line arrives.
        client.ReceiveTimeout = 5000;
        var line = new StreamReader(client.GetStream()).ReadLine();
        listener.Stop();
        // The line begins with a "+log" marker, then source, node name and severity separated by
        // '|', and ends with the formatted message.
        Assert.StartsWith("+log|Remote|phone|Error|", line);
        Assert.EndsWith("volume 7", line);
    }

    [Fact]
    public void EncrypterRoundTripsTextAndTheBlockEncryptsTheFormattedMessage()
    {
        ServiceLocator.Register<ICryptoStreamProvider>(new AesProvider());
        // Encryption depends on the ICryptoStreamProvider registered just above; a different
        // instance decrypts the text, so nothing in a single encrypter instance is needed to
        // decrypt.
        var cipher = new SimpleEncrypter().Encrypt("Grüße 42");
        Assert.NotEqual("Grüße 42", cipher);
        Assert.Equal("Grüße 42", new SimpleEncrypter().Decrypt(cipher));

        // The block formats the message with its arguments before encrypting, so the decrypted
        // text is "volume 7".
        var original = new LogEvent { Message = "volume {0}", EventArgs = { 7 } };
        var encrypted = new EncrypterBlock().HandleEvent(original);
        Assert.Equal("volume 7", new SimpleEncrypter().Decrypt(encrypted.Message));
        // The block returns a new event and leaves the original message as it was.
        Assert.Equal("volume {0}", original.Message);
        // A message with a named placeholder and no arguments is encrypted unchanged.
        var plain = new EncrypterBlock().HandleEvent(new LogEvent { Message = "set {volume}" });
        Assert.Equal("set {volume}", new SimpleEncrypter().Decrypt(plain.Message));
    }

    /// <summary>
    /// Rows: 1000 and 1000.5 differ by 0.5, which fails an absolute 0.1 but passes a relative 1e-3
    /// (0.5 / 1000.5 is about 5e-4); 1e-9 and 2e-9 pass an absolute 1e-6 but are far apart
    /// relatively; sequences of different length are never equal.
    /// </summary>
    [Theory]
    [InlineData(new[] { 1000.0, 1 }, new[] { 1000.5, 1 }, true, 0.1, false)]
    [InlineData(new[] { 1000.0, 1 }, new[] { 1000.5, 1 }, false, 1e-3, true)]
    [InlineData(new[] { 1e-9 }, new[] { 2e-9 }, true, 1e-6, true)]
    [InlineData(new[] { 1e-9 }, new[] { 2e-9 }, false, 1e-3, false)]
    [InlineData(new[] { 1.0, 2 }, new[] { 1.0 }, true, 1, false)]
    public void SequencesCompareElementwiseWithinPrecision(double[] a, double[] b, bool absolute, double precision, bool equal)
    {
        Assert.Equal(equal, a.SequenceEpsilonEquals(b, absolute, precision));
    }
}
