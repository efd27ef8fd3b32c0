// Stand-in for the commercial Chilkat component (Zip, ZipEntry, Imap, MailMan, Email, Mime), which
// can't be had here. Only the members the program calls; the work is handed to served packages:
// zip (with WinZip AES) to DotNetZip, MIME to MimeKit, SMTP and IMAP to MailKit.
// UnlockComponent is the component's purchase check and stays in force: it always answers false
// with a LastErrorText saying the component is not licensed. Only a test's own call
// (ComponentLicence.UnlockedByTest, visible to the test assembly alone) may unlock it.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Chilkat
{
    internal static class ComponentLicence
    {
        internal static bool UnlockedByTest;
        internal const string NotLicensed = "The component is not licensed: the unlock code was not accepted.";
    }

    public abstract class LicensedComponent : IDisposable
    {
        private bool _unlocked;
        public string LastErrorText { get; protected set; } = "";

        public bool UnlockComponent(string pUnlockCode)
        {
            _unlocked = ComponentLicence.UnlockedByTest;
            LastErrorText = _unlocked ? "" : ComponentLicence.NotLicensed;
            return _unlocked;
        }

        public bool IsUnlocked() => _unlocked;

        protected bool Fail(Exception pError)
        {
            LastErrorText = pError.Message;
            return false;
        }

        public virtual void Dispose() { }
    }

    public class Zip : LicensedComponent
    {
        private ZipFile _archive;
        private string _password;

        /// <summary>
        /// Encryption and EncryptKeyLength are only stored and never read, so, unlike Chilkat,
        /// where they choose the cipher and key length an archive is written with, setting them
        /// here encrypts nothing.
        /// </summary>
        public int Encryption { get; set; }
        public int EncryptKeyLength { get; set; }
        public string DecryptPassword { get => _password; set => _password = value; }
        /// <summary>
        /// Stored and never read: Chilkat skips files it is denied access to while adding them, but
        /// this stub adds no files, so the flag changes nothing.
        /// </summary>
        public bool IgnoreAccessDenied { get; set; }
        public int FileCount => _archive?.Count ?? 0;

        public bool OpenZip(string pPath)
        {
            try
            {
                CloseZip();
                _archive = ZipFile.Read(pPath);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public void SetPassword(string pPassword) => _password = pPassword;

        /// <summary>
        /// The extension is ignored, where Chilkat would store files with it without compressing
        /// them.
        /// </summary>
        public void AddNoCompressExtension(string pExtension) { }

        /// <summary>Nothing is ever added to an archive by the program, so there is nothing to write.</summary>
        public bool WriteZip() => _archive != null;

        public bool WriteZipAndClose()
        {
            // Nothing reaches the disk: the result only says whether an archive was open, where
            // Chilkat saves the archive to its file before closing it.
            var written = WriteZip();
            CloseZip();
            return written;
        }

        public void CloseZip()
        {
            _archive?.Dispose();
            _archive = null;
        }

        public ZipEntry GetEntryByName(string pName)
        {
            var wanted = pName.Replace('\\', '/');
            var entry = _archive?.Entries.FirstOrDefault(e => e.FileName.Equals(wanted, StringComparison.OrdinalIgnoreCase));
            return entry == null ? null : new ZipEntry(this, entry);
        }

        /// <summary>Extracts every entry under pFolder; returns how many were extracted, or -1 on failure.</summary>
        public int Unzip(string pFolder)
        {
            try
            {
                var count = 0;
                foreach (var entry in _archive.Entries.Where(e => !e.IsDirectory))
                {
                    entry.Password = _password;
                    entry.Extract(pFolder, ExtractExistingFileAction.OverwriteSilently);
                    count++;
                }
                return count;
            }
            catch (Exception e)
            {
                Fail(e);
                return -1;
            }
        }

        /// <summary>True when DecryptPassword opens every encrypted entry of the open archive.</summary>
        public bool VerifyPassword()
        {
            try
            {
                foreach (var entry in _archive.Entries.Where(e => e.UsesEncryption))
                {
                    entry.Password = _password;
                    entry.Extract(Stream.Null);
                }
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        internal bool Extract(Ionic.Zip.ZipEntry pEntry, string pTargetPath)
        {
            try
            {
                pEntry.Password = _password;
                using (var output = File.Create(pTargetPath))
                    pEntry.Extract(output);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public override void Dispose() => CloseZip();
    }

    public class ZipEntry
    {
        private readonly Zip _owner;
        private readonly Ionic.Zip.ZipEntry _entry;

        internal ZipEntry(Zip pOwner, Ionic.Zip.ZipEntry pEntry)
        {
            _owner = pOwner;
            _entry = pEntry;
            FileName = pEntry.FileName;
        }

        public string FileName { get; set; }

        /// <summary>Writes the entry into pFolder under the last part of FileName.</summary>
        public bool ExtractInto(string pFolder)
        {
            var name = FileName.Split('\\', '/').Last();
            return _owner.Extract(_entry, Path.Combine(pFolder, name));
        }
    }

    public class Mime : LicensedComponent
    {
        private MimePart _part;
        public string Disposition { get; set; } = "attachment";
        public string Filename { get; set; } = "";

        public bool SetBodyFromFile(string pPath)
        {
            try
            {
                _part = new MimePart(MimeTypes.GetMimeType(pPath))
                {
                    Content = new MimeContent(new MemoryStream(File.ReadAllBytes(pPath))),
                    ContentTransferEncoding = ContentEncoding.Base64
                };
                Filename = Path.GetFileName(pPath);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public string GetMime()
        {
            if (_part == null) return "";
            _part.ContentDisposition = string.IsNullOrEmpty(Disposition) ? null : new ContentDisposition(Disposition);
            _part.FileName = string.IsNullOrEmpty(Filename) ? null : Filename;
            using (var text = new MemoryStream())
            {
                _part.WriteTo(text);
                return Encoding.ASCII.GetString(text.ToArray());
            }
        }
    }

    public class Email : LicensedComponent
    {
        internal MimeMessage Message = new MimeMessage();

        private bool Load(Stream pStream)
        {
            try
            {
                Message = MimeMessage.Load(pStream);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public bool LoadEml(string pPath)
        {
            try
            {
                using (var file = File.OpenRead(pPath)) return Load(file);
            }
            catch (Exception e) { return Fail(e); }
        }

        public bool SetFromMimeText(string pMimeText) => Load(new MemoryStream(Encoding.UTF8.GetBytes(pMimeText)));

        public bool SaveEml(string pPath)
        {
            try
            {
                Message.WriteTo(pPath);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public string GetHeaderField(string pName) => Message.Headers[pName] ?? "";
        public void AddHeaderField(string pName, string pValue) => Message.Headers[pName] = pValue ?? "";
        public void RemoveHeaderField(string pName) => Message.Headers.RemoveAll(pName);

        public string Subject { get => Message.Subject ?? ""; set => Message.Subject = value; }
        public string Header => Message.Headers.ToString();

        public string From
        {
            get => Message.From.ToString();
            set
            {
                Message.From.Clear();
                Message.From.Add(MailboxAddress.TryParse(value, out var address) ? address : new MailboxAddress(value, value));
            }
        }

        public string FromAddress
        {
            get => Message.From.Mailboxes.FirstOrDefault()?.Address ?? "";
            set
            {
                var name = Message.From.Mailboxes.FirstOrDefault()?.Name ?? "";
                Message.From.Clear();
                Message.From.Add(new MailboxAddress(name, value));
            }
        }

        public void ClearTo() => Message.To.Clear();

        public bool AddTo(string pName, string pAddress)
        {
            Message.To.Add(new MailboxAddress(pName, pAddress));
            return true;
        }

        public string GetTo(int pIndex) => Message.To.Mailboxes.ElementAtOrDefault(pIndex)?.ToString() ?? "";
    }

    public class MailMan : LicensedComponent
    {
        private SmtpClient _smtp;

        public string SmtpHost { get; set; } = "";
        public int SmtpPort { get; set; } = 25;
        public string SmtpAuthMethod { get; set; } = "";
        public string SmtpUsername { get; set; } = "";
        public string SmtpPassword { get; set; } = "";
        public int ConnectTimeout { get; set; } = 30;
        public bool AutoGenMessageId { get; set; } = true;

        public bool OpenSmtpConnection()
        {
            try
            {
                CloseSmtpConnection();
                _smtp = new SmtpClient { Timeout = ConnectTimeout * 1000 };
                _smtp.Connect(SmtpHost, SmtpPort, SecureSocketOptions.None);
                if (!string.Equals(SmtpAuthMethod, "NONE", StringComparison.OrdinalIgnoreCase) && _smtp.Capabilities.HasFlag(SmtpCapabilities.Authentication))
                    _smtp.Authenticate(SmtpUsername, SmtpPassword);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public bool VerifySmtpLogin()
        {
            try
            {
                if (_smtp == null || !_smtp.IsConnected) return OpenSmtpConnection();
                _smtp.NoOp();
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        /// <summary>
        /// Unlike Chilkat, which sends RSET on the open session, this checks the session with NOOP
        /// and opens and logs in afresh when it is closed.
        /// </summary>
        public bool SmtpReset() => VerifySmtpLogin();

        /// <summary>
        /// Clears LastErrorText, not a session log: no SMTP session log is kept here, unlike
        /// Chilkat's SmtpSessionLog.
        /// </summary>
        public void ClearSmtpSessionLog() => LastErrorText = "";

        public bool CloseSmtpConnection()
        {
            try
            {
                if (_smtp != null && _smtp.IsConnected) _smtp.Disconnect(true);
                return true;
            }
            catch (Exception e) { return Fail(e); }
            finally
            {
                _smtp?.Dispose();
                _smtp = null;
            }
        }

        public bool SendEmail(Email pEmail)
        {
            try
            {
                if (AutoGenMessageId) pEmail.Message.MessageId = MimeKit.Utils.MimeUtils.GenerateMessageId();
                if (_smtp == null || !_smtp.IsConnected) OpenSmtpConnection();
                _smtp.Send(pEmail.Message);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public override void Dispose() => CloseSmtpConnection();
    }

    public class Imap : LicensedComponent
    {
        // As the component does unless asked to verify it, the server's TLS certificate is taken as it is.
        private readonly ImapClient _imap = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
        public bool Ssl { get; set; }
        public int Port { get; set; } = 143;

        public bool Connect(string pHost)
        {
            try
            {
                _imap.Connect(pHost, Port, Ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public bool Login(string pLogin, string pPassword)
        {
            try
            {
                _imap.Authenticate(pLogin, pPassword);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public bool IsConnected() => _imap.IsConnected;

        public bool Disconnect()
        {
            try
            {
                _imap.Disconnect(true);
                return true;
            }
            catch (Exception e) { return Fail(e); }
        }

        public override void Dispose() => _imap.Dispose();
    }
}
