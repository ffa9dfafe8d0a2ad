/*
 * Holds one ID3v2 frame as a frame id, flag bytes and a raw body, and converts between that body
 * and text, comment and picture values. Reading and writing use header widths that SetVersion
 * picks per tag version, so the version must be set before Read or Write. The Make methods build a
 * body and its byte count from a value, and the Write wrappers then emit that frame to a
 * BinaryWriter. The GetAs methods parse the same body back: byte 0 is the text encoding and the
 * rest depends on the frame type.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace ID3TagEditLite
{
    public class TID3V2Frame
    {

        public string frameId = "";
        /// <summary>
        /// Holds 0 bytes under V_2_2 and 2 bytes otherwise, matching m_flagsSize. SetVersion resets
        /// them to zero, and Read replaces them with the bytes from the stream.
        /// </summary>
        public byte[] flags;
        private int m_flagsSize;
        /// <summary>
        /// Body length in bytes. Write stores it as the size field, and Read and the Make methods
        /// keep it equal to body.Length.
        /// </summary>
        public int bodyBytes;
        public byte[] body = new byte[0];
        public TTagVersion m_version = TTagVersion.V_2_2;
        private int m_frameIDSize = 3;
        private int m_dataSizeSize = 3;
        /// <summary>
        /// Bits used per size byte: 7 for V_2_4 and 8 for earlier versions.
        /// </summary>
        private int m_dataSizeBits = 8;

        public TID3V2Frame(TTagVersion value)
            {
            // SetVersion also gives the zeroed flags. Under V_2_2 the array is empty.
            SetVersion(value);
            }

        public TID3V2Frame Clone()
            {
            // The constructor already allocates zeroed flags for the version, but the copy below
            // replaces them, so flags read from a stream carry over.
            TID3V2Frame tf = new TID3V2Frame(m_version);
            tf.frameId = (string) this.frameId.Clone();
            tf.bodyBytes = this.bodyBytes;
            tf.body = (byte[]) this.body.Clone();
            tf.flags = (byte[]) this.flags.Clone();
            return tf;
            }
        public void SetVersion(TTagVersion value)
            {
            m_version = value;
            // Header widths depend on the version. V_2_2 uses a 3-byte id, a 3-byte size and no
            // flags (6 bytes). Later versions use 4 + 4 + 2 flag bytes (10 bytes), zeroed here.
            // Only V_2_4 stores the frame size synchsafe, 7 bits a byte.
            if(m_version == TTagVersion.V_2_2) { m_frameIDSize = 3; m_dataSizeSize = 3; m_flagsSize = 0; }
            else { m_frameIDSize = 4; m_dataSizeSize = 4; m_flagsSize = 2; }
            m_dataSizeBits = (m_version == TTagVersion.V_2_4) ? 7 : 8;
            flags = new byte[m_flagsSize];
            }
        public TTagString GetAsTagString()
            {
            // Byte 0 selects the encoding and the remaining bytes are the text. An empty body
            // gives a fresh TTagString.
            TTagString ts = new TTagString();
            if (body.Length < 1) return ts;
            int count = body.Length - 1;
            ts.Set(body,1,count, (TTagEncoding)body[0]);
            return ts;
            }
        public string GetAsAsciiString()
            {
            if (body.Length <= 1) return "";
            int count = body.Length - 1;
            // Drops one trailing zero terminator. For example, a body of {0,'A','B',0} gives count
            // 3, which falls to 2, so the result is "AB".
            if (body[1+count - 1] == 0) count--; // strip the trailing 0
            if (count > 0)
                return (new System.Text.ASCIIEncoding()).GetString(body, 1, count);

            return "";
            }

        public TID3V2Comment GetAsID3V2Comment()
            {
            System.Text.ASCIIEncoding aEnc = new System.Text.ASCIIEncoding();

            TID3V2Comment fc = new TID3V2Comment();
            if (body.Length < 4) return fc;
            // Layout is the encoding byte, a three-byte language, a description ending in a
            // terminator, then the text.
            fc.language = aEnc.GetString(body, 1, 3);

            // Encoding byte 0 uses one-byte characters. Every other value is scanned in two-byte
            // steps and needs a double zero to end the description.
            int wCharLength = (body[0] == 0) ? 1 : 2;

            // find end of description ('0' or '00')
            bool terminated = false;
            int onIndex = 0;
            // The scan stops at the terminator or once a whole character no longer fits. With no
            // terminator, onIndex covers the rest of the body, rounded down to whole characters.
            while (terminated == false && 4 + onIndex + wCharLength <= body.Length)
                {
                int maybeNull = 4 + onIndex;
                if(wCharLength==2)
                    {
                    if (body[maybeNull] == 0 && body[maybeNull + 1] == 0) terminated = true;
                    }
                else if (body[maybeNull] == 0) { terminated = true; }
                if (!terminated) onIndex += wCharLength;
                }
            fc.description.Set(body, 4, onIndex, (TTagEncoding)body[0]);
            // Skips the terminator, but is clamped to body.Length so a missing terminator yields
            // empty text rather than a negative count. For example, {0,'e','n','g','d',0,'t'}
            // gives description "d" (onIndex 1) and textStart 6, so the text is "t".
            int textStart = Math.Min(4 + onIndex + wCharLength, body.Length);
            fc.text.Set(body, textStart, body.Length - textStart, (TTagEncoding)body[0]);
            return fc;
            }
        public TTagPicture GetAsTagPicture()
            {
            System.Text.ASCIIEncoding aEnc = new System.Text.ASCIIEncoding();

            TTagPicture tp = new TTagPicture();
            string imageFormat = "";
            int imageFormatSize = 0;
            if (body.Length < 1) return tp;
            // V_2_2 stores a fixed three-character format. Later versions store a zero-terminated
            // MIME string after the encoding byte.
            if (m_version == TTagVersion.V_2_2)
                {
                imageFormatSize = 3;
                if (body.Length < 1 + imageFormatSize) return tp;
                imageFormat = aEnc.GetString(body, 1, imageFormatSize); 
                }
            else // need to parse it out ( it is mimeType now)
                {
                int start = 1;
                imageFormatSize = 0;
                while (start + imageFormatSize < body.Length && body[start + imageFormatSize] != 0) imageFormatSize++;
                imageFormat = aEnc.GetString(body, 1, imageFormatSize);
                // Only MIME strings containing png or jpeg are mapped to the short names. Any
                // other MIME string is kept as read.
                if(imageFormat.Contains("png")) imageFormat = "PNG"; else if(imageFormat.Contains("jpeg")) imageFormat = "JPG";
                // After this step imageFormatSize counts the terminator, so the next two offsets
                // work the same for every version. For example, "image/png" gives 9 characters
                // plus 1, so the picture type sits at byte 11 and the description starts at 12.
                imageFormatSize++; // for the terminating 0
                }


            if (body.Length < 2 + imageFormatSize) return tp;
            byte  pictureType = body[1+imageFormatSize];

            int wCharLength = (body[0] == 0) ? 1 : 2;

            // find end of description ('0' or '00')
            bool terminated = false;
            int onIndex = 0;
            // Uses the same terminator scan as the comment parser, starting after the picture type
            // byte.
            while (terminated == false && 2 + imageFormatSize + onIndex + wCharLength <= body.Length)
                {
                int maybeNull = 2 + imageFormatSize + onIndex;
                if (wCharLength == 2)
                    {
                    if (body[maybeNull] == 0 && body[maybeNull + 1] == 0) terminated = true;
                    }
                else if (body[maybeNull] == 0) { terminated = true; }
                if (!terminated) onIndex += wCharLength;
                }
            TTagString ts = new TTagString();
            ts.Set(body, 2 + imageFormatSize, onIndex, (TTagEncoding)body[0]);
            // Everything after the description terminator is image data. The clamp makes the image
            // empty when no terminator was found.
            int imageStart = Math.Min(2 + imageFormatSize + onIndex + wCharLength, body.Length);
            byte[] imageData = new byte[body.Length - imageStart];
            Array.Copy(body, imageStart, imageData, 0, imageData.Length);


            tp.Set(imageFormat, pictureType, ts, imageData);

            return tp;
            }

        public bool Write(BinaryWriter bw)
            {
            System.Text.ASCIIEncoding aEnc = new System.Text.ASCIIEncoding();
            // The id is written as its ASCII bytes without padding or trimming. Its length
            // therefore decides the id width on output, and Read expects m_frameIDSize bytes.
            byte[] idBytes = aEnc.GetBytes(this.frameId);

            bw.Write(idBytes);

            // Write emits body as it is, so bodyBytes must equal body.Length or the stored size
            // will not match the bytes that follow. The size field is m_dataSizeSize bytes of
            // m_dataSizeBits bits.
            bw.Write( SynchsafeInt.make(bodyBytes, m_dataSizeSize, m_dataSizeBits) );
            // Flags are written only for versions whose header has them.
            if(m_flagsSize > 0)
                bw.Write(flags);
                
            bw.Write(body);
            // The shown code returns true on every path that does not throw.
            return true;
            }



        public bool MakeTextFrame(string inFrameId, TTagString ts, TTagVersion version)
            {
            frameId = inFrameId;
            // The body is the encoding byte followed by the encoded text as stored in ts.original.
            // No terminator is added.
            bodyBytes = ts.original.Length + 1;
            body = new byte[bodyBytes];
            body[0] = (byte)ts.encoding;
            Array.Copy(ts.original, 0, body, 1, ts.original.Length);
            // Calling SetVersion here also resets the flags to zero for the new frame.
            SetVersion(version);
            return true;
            }

        public bool WriteTextFrame(BinaryWriter bw, string frameID, TTagString ts,TTagVersion version)
            {
            if(MakeTextFrame(frameID, ts,version))
                return Write(bw);
            return false;
            }


        public bool MakeAsciiFrame(string inFrameId, string s, TTagVersion version)
            {
            frameId = inFrameId;
            System.Text.ASCIIEncoding aEncoder = new System.Text.ASCIIEncoding();

            // ASCIIEncoding replaces characters outside ASCII with '?'. Encoding byte 0 below
            // marks the body as one-byte text.
            byte[] sBytes = aEncoder.GetBytes(s);

            bodyBytes = sBytes.Length + 1;
            body = new byte[bodyBytes];
            body[0] = 0;
            Array.Copy(sBytes, 0, body, 1, sBytes.Length);
            SetVersion(version);
            return true;
            }

        public bool WriteAsciiFrame(BinaryWriter bw,string inFrameId, string s, TTagVersion version)
            {
            if (MakeAsciiFrame(inFrameId, s,version))
                return Write(bw);
            return false;

            }

        public bool MakeCommentFrame(string inFrameId, TTagString ts,TTagVersion version)
            {
            frameId = inFrameId;
            SetVersion(version);
            // Empty text returns false before the body is built. frameId and the version are
            // already updated at that point, but body and bodyBytes keep their earlier values.
            if (ts.original.Length == 0) return false;
            int fakeTerminatorBytes = (ts.encoding < TTagEncoding.UTF16) ? 1 : 4;
            // The count covers the encoding byte, the language, an empty description with its
            // terminator bytes, and the text. For example, one-byte text "hi" gives 2 + 1 + 3 + 1
            // = 7.
            bodyBytes = ts.original.Length + 1 + 3 + fakeTerminatorBytes;

            body = new byte[bodyBytes];
            int acc = 0;
            body[acc] = (byte)ts.encoding; acc++;

            System.Text.ASCIIEncoding aEnc = new System.Text.ASCIIEncoding();
            byte[] lang = aEnc.GetBytes("eng");

            Array.Copy(lang, 0, body, acc, lang.Length); acc += lang.Length;

            byte[] fakeT;
            // For encodings ordered below UTF16 the empty description is a single zero. Otherwise
            // it is the four bytes listed here.
            if (ts.encoding < TTagEncoding.UTF16) fakeT = new byte[] { byte.MinValue }; else fakeT = new byte[] { 0xFF, 0xFE, 0, 0 };

            Array.Copy(fakeT, 0, body, acc, fakeTerminatorBytes); acc += fakeTerminatorBytes;

            Array.Copy(ts.original, 0, body, acc, ts.original.Length);

            return true;
            }
        public bool WriteCommentFrame(BinaryWriter bw, string inFrameId, TTagString ts,TTagVersion version)
            {
            if (MakeCommentFrame(inFrameId, ts,version))
                return Write(bw);

            return false;
            }

        public bool MakePictureFrame(string inFrameId, TTagPicture tp,TTagVersion version)
            {
            frameId = inFrameId;
            SetVersion(version);

            if (tp.IsNull()) return false;
            string fmt = tp.imageFormat;
            bodyBytes = 1; // encoding
            // V_2_2 reserves exactly three bytes, so the copy below assumes imageFormat is a
            // three-character ASCII name such as PNG or JPG.
            if (version == TTagVersion.V_2_2) bodyBytes += 3; // fixed format field
            else
                {
                if (fmt == "PNG") fmt = "image/png";
                else if (fmt == "JPG") fmt = "image/jpeg";
                else return false;

                bodyBytes += fmt.Length + 1; // variable str + terminating 0
                }

            bodyBytes += 1; // image type
            bodyBytes += tp.description.original.Length; // description
            bodyBytes += (tp.description.encoding < TTagEncoding.UTF16) ? 1 : 2; // zero terminated description
            // For example, V_2_3 with JPG, a one-byte-encoded description "x" and 100 bytes of
            // image gives 1 + 11 + 1 + 1 + 1 + 100 = 115.
            bodyBytes += tp.pictureData.Length;

            body = new byte[bodyBytes];

            int offset = 0;
            body[offset] = (byte)tp.description.encoding;
            offset++;


            System.Text.ASCIIEncoding aEnc = new System.Text.ASCIIEncoding();
            byte[] fmtBytes = aEnc.GetBytes(fmt);

            Array.Copy(fmtBytes, 0, body, offset, fmtBytes.Length); offset += fmtBytes.Length;
            // Only the MIME string gets a zero terminator, matching the parse in GetAsTagPicture.
            if (version > TTagVersion.V_2_2)
                {
                body[offset] = 0;
                offset++;
                }

            body[offset] = tp.pictureType;
            offset++;


            Array.Copy(tp.description.original, 0, body, offset, tp.description.original.Length);
            offset += tp.description.original.Length;

            // The description terminator is one zero byte for encodings below UTF16 and two zero
            // bytes for the rest.
            if (tp.description.encoding < TTagEncoding.UTF16)
                {
                body[offset] = 0;
                offset++;
                }
            else
                {
                body[offset] = 0;
                body[offset + 1] = 0;
                offset += 2;
                }

            Array.Copy(tp.pictureData, 0, body, offset, tp.pictureData.Length);


            return true;
            }

        public bool WritePictureFrame(BinaryWriter bw, string frameID, TTagPicture tp,TTagVersion version)
            {
            if (MakePictureFrame(frameID,tp,version))
                return Write(bw);

            return false;
            }

        public int Read(BinaryReader br)
            {
            System.Text.ASCIIEncoding aEnc = new System.Text.ASCIIEncoding();
            byte[] idb = br.ReadBytes(m_frameIDSize);
            // An empty read or a zero first byte is treated as the end of the frames, for example
            // at padding. Only the id width is reported, and frameId and body stay as they were.
            if (idb.Length == 0 || idb[0] == 0) return m_frameIDSize; // signal we are out of frames id = 0
            frameId = aEnc.GetString(idb);
            bodyBytes = SynchsafeInt.parse(br.ReadBytes(m_dataSizeSize), m_dataSizeBits);
            if (m_flagsSize > 0)
                flags = br.ReadBytes(m_flagsSize);
            if (bodyBytes < 0) bodyBytes = 0;
            // A size larger than what is left in a seekable stream is cut down to the bytes that
            // remain, so a corrupt size cannot force a read past the end.
            if (bodyBytes > 0 && br.BaseStream.CanSeek)
                {
                long remaining = br.BaseStream.Length - br.BaseStream.Position;
                if (remaining < bodyBytes) bodyBytes = (int)Math.Max(0, remaining);
                }
            if(bodyBytes > 0)
                {
                body = br.ReadBytes(bodyBytes);
                // ReadBytes can return fewer bytes at the end of the stream, so the count is taken
                // from what was actually read.
                bodyBytes = body.Length;
                }

            // Returns the bytes consumed: the header plus the body. For example, a V_2_3 frame
            // with a 20-byte body returns 4 + 4 + 2 + 20 = 30.
            return m_frameIDSize + m_dataSizeSize + m_flagsSize + bodyBytes;
            }
    }

}
