/*
 * Exercises the mailbox of a wrapper instance. A download needs identifiers and a size set first.
 * The bytes are written straight into the buffer the mailbox exposes, and an upload with the same
 * identifiers brings those bytes back.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Ps2Interpreter.Tests
{
    public class MailboxTests : DeviceTest
    {
        [Fact]
        public void DownloadsAFileAndUploadsItBack()
        {
            bool analysed = true, recreated = true;
            byte[] file = { 1, 2, 3, 4, 5 };
            IntPtr mailbox = Wrapper.get_umas_mailbox(pam);

            // No identifiers or size have been set yet, so the download is expected to fail.
            Assert.False(Wrapper.download_file(mailbox, ref analysed));
            Assert.True(Wrapper.set_file_identifiers(mailbox, 1, 2, 3, 4));
            Assert.True(Wrapper.set_file_size(mailbox, (UInt16)file.Length));
            // The size is set before the buffer pointer is fetched, and exactly file.Length bytes
            // are copied into it.
            Marshal.Copy(file, 0, Wrapper.get_file_buffer(mailbox), file.Length);
            Assert.True(Wrapper.download_file(mailbox, ref analysed));
            Assert.False(analysed);

            // A size of zero leaves no buffer. The upload must therefore restore both the size and
            // the five bytes for identifiers 1 2 3 4.
            Assert.True(Wrapper.set_file_size(mailbox, 0));
            Assert.Equal(IntPtr.Zero, Wrapper.get_file_buffer(mailbox));
            Assert.True(Wrapper.upload_file(mailbox, ref recreated));
            Assert.False(recreated);
            byte[] uploaded = new byte[Wrapper.get_file_size(mailbox)];
            Marshal.Copy(Wrapper.get_file_buffer(mailbox), uploaded, 0, uploaded.Length);
            Assert.Equal(file, uploaded);

            // With the last identifier changed to 5 the upload fails, and the size stays at 5.
            Wrapper.set_file_identifiers(mailbox, 1, 2, 3, 5);
            Assert.False(Wrapper.upload_file(mailbox, ref recreated));
            Assert.Equal(file.Length, Wrapper.get_file_size(mailbox));
            Assert.True(Wrapper.release_umas_mailbox(pam, mailbox));
            Assert.False(Wrapper.release_umas_mailbox(pam, IntPtr.Zero));
        }
    }
}
