/*
 * Holds the state for guessing the encoding of a byte array: hit counts and feature flags per
 * candidate, a working buffer size and an active flag. The two Consume methods each try to read
 * one character at pos under one family of encodings. On success they advance pos and update
 * counts, marks, guess and previous through the ref arguments; otherwise they return false with
 * pos unchanged, so the caller can try another reader at the same spot. Slot 3 is UTF-8, and slots
 * 1 and 2 are the two double-byte candidates. A count of -1 marks a slot as ruled out, guess -1
 * means undecided, and previous -2 records that the last step completed a counted character. The
 * Text setter treats a string as UTF-16.
 */
using System;

namespace Encoding
{
    /// <summary>
    /// バイト列から文字コードを推定するクラス
    /// </summary>
    public class CharsetDetector : IDisposable
    {
        /// <summary>
        /// 状態：不明
        /// </summary>
        protected const int StateUnknown = 0;

        /// <summary>
        /// 状態：エスケープ
        /// </summary>
        protected const int StateEscape = 1;

        /// <summary>
        /// 状態：2バイト文字
        /// </summary>
        protected const int StateDoubleByte = 2;

        /// <summary>
        /// 状態：判明
        /// </summary>
        protected const int StateFound = 3;

        /// <summary>
        /// 文字コード名
        /// </summary>
        protected string charsetName;

        /// <summary>
        /// 現在の状態
        /// </summary>
        protected int currentState;

        /// <summary>
        /// 文字列
        /// </summary>
        protected string text;

        /// <summary>
        /// 判定するバイト列
        /// </summary>
        protected byte[] encodedBytes;

        /// <summary>
        /// 文字コードごとの一致数
        /// </summary>
        protected int[] hitCounts;

        /// <summary>
        /// 文字コードごとの特徴フラグ
        /// </summary>
        protected int[] flags;

        /// <summary>
        /// 判定に使うバッファサイズ
        /// </summary>
        protected int bufferSize;

        /// <summary>
        /// 有効かどうか
        /// </summary>
        protected bool isActive;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharsetDetector()
        {
            bufferSize = 2048;
            isActive = true;
        }

        /// <summary>
        /// リソースを解放します
        /// </summary>
        public void Dispose()
        {
            // Nothing is released here; the call only suppresses finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 文字列を取得・設定します。設定するとUTF-16のバイト列として扱います
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                // Encoding.Unicode is little-endian UTF-16, so "A" becomes bytes 65, 0; a null
                // value makes GetBytes throw after text has already been assigned.
                encodedBytes = System.Text.Encoding.Unicode.GetBytes(value);
                charsetName = "utf-16";
            }
        }

        /// <summary>
        /// 特徴フラグを取得します
        /// </summary>
        public int[] Flags
        {
            get { return flags; }
        }

        /// <summary>
        /// バッファサイズを取得・設定します
        /// </summary>
        public int BufferSize
        {
            get { return bufferSize; }
            set { bufferSize = value; }
        }

        /// <summary>
        /// UTF-8として1文字分を読み進めます
        /// </summary>
        /// <param name="bytes">判定するバイト列</param>
        /// <param name="pos">現在位置。読み進めた位置が返る</param>
        /// <param name="start">開始位置</param>
        /// <param name="end">終了位置</param>
        /// <param name="counts">一致数</param>
        /// <param name="marks">特徴フラグ</param>
        /// <param name="guess">推定中の文字コード</param>
        /// <param name="previous">直前の判定</param>
        /// <returns>読み進めた場合はtrue</returns>
        protected bool ConsumeUtf8(ref byte[] bytes, ref int pos, int start, int end, ref int[] counts, ref int[] marks, ref int guess, ref int previous)
        {
            // Reads only while the guess is undecided or already UTF-8, and slot 3 has not been
            // ruled out.
            if ((guess != -1 && guess != 3) || counts[3] == -1)
            {
                return false;
            }

            byte lead = bytes[pos];
            // Bytes 0–191 and 254–255 cannot start a multibyte sequence, so the caller must handle
            // them another way.
            if (lead <= 191 || lead >= 254)
            {
                return false;
            }

            // 先頭バイトから後続バイト数を求める
            int trailCount = 0;
            bool brokenTrail = false;
            // Lead patterns are tested from the longest down: 252–253 give 5 trailing bytes and
            // 248–251 give 4, both beyond current UTF-8 and flagged with 8; 240–247 give 3 and
            // 224–239 give 2.
            if ((lead & 252) == 252)
            {
                trailCount = 5;
                marks[3] |= 8;
            }
            else if ((lead & 248) == 248)
            {
                trailCount = 4;
                marks[3] |= 8;
            }
            else if ((lead & 240) == 240)
            {
                trailCount = 3;
            }
            else if ((lead & 224) == 224)
            {
                trailCount = 2;
                // BOM
                if (lead == 239 && pos + 2 <= end && bytes[pos + 1] == 187 && bytes[pos + 2] == 191)
                {
                    marks[3] |= 2;
                    counts[3] += 3;
                    pos += 3;
                    return true;
                }
            }
            else if (lead == 192 || lead == 193)
            {
                // 192 and 193 can only begin overlong two-byte forms, which are flagged with 4.
                marks[3] |= 4;
                trailCount = 1;
            }
            else if ((lead & 192) == 192)
            {
                // The remaining leads, 194–223, take one trailing byte.
                trailCount = 1;
            }

            // A sequence that would run past end is not consumed; for example, a 3-byte lead needs
            // pos + 2 <= end.
            if (pos + trailCount > end)
            {
                return false;
            }

            // 後続バイトを確認する
            for (int i = pos + 1; i <= pos + trailCount; i++)
            {
                // Each trailing byte must be 128–191. The only tolerated exception is a byte of
                // 192–253 right after the lead when the previous step did not complete a
                // character; it marks a broken trail instead of failing.
                if (bytes[i] <= 127 || bytes[i] >= 192)
                {
                    if (bytes[i] > 191 && bytes[i] < 254 && i == pos + 1 && previous != -2)
                    {
                        brokenTrail = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // A broken sequence sets flag 1 and previous 3 without scoring. A clean one scores
            // slot 3 and sets previous to -2, which withholds the broken-trail allowance from the
            // next character.
            if (brokenTrail)
            {
                marks[3] |= 1;
                previous = 3;
            }
            else
            {
                counts[3]++;
                previous = -2;
            }
            // Example: bytes 227 129 130 at pos 0 give trailCount 2, pass the trail check, add one
            // to counts[3] and leave pos at 3.
            pos += trailCount + 1;
            return true;
        }

        /// <summary>
        /// 2バイト文字コードとして1文字分を読み進めます
        /// </summary>
        /// <param name="bytes">判定するバイト列</param>
        /// <param name="pos">現在位置。読み進めた位置が返る</param>
        /// <param name="start">開始位置</param>
        /// <param name="end">終了位置</param>
        /// <param name="counts">一致数</param>
        /// <param name="marks">特徴フラグ</param>
        /// <param name="guess">推定中の文字コード</param>
        /// <param name="previous">直前の判定</param>
        /// <returns>読み進めた場合はtrue</returns>
        protected bool ConsumeDoubleByte(ref byte[] bytes, ref int pos, int start, int end, ref int[] counts, ref int[] marks, ref int guess, ref int previous)
        {
            // Runs only while the guess is undecided or one of slots 1 and 2, and at least one of
            // those two slots is still counting.
            if ((guess != -1 && guess != 1 && guess != 2) || (counts[1] == -1 && counts[2] == -1))
            {
                return false;
            }

            // 0x8E で始まる文字
            if (bytes[pos] == 142 && pos + 1 <= end)
            {
                if ((guess == 2 || guess == -1) && counts[2] != -1)
                {
                    // A follower of 161–223 scores slot 2 but advances a single byte, so that
                    // follower is read again on the next call.
                    if (bytes[pos + 1] > 160 && bytes[pos + 1] < 224 && previous != -2)
                    {
                        counts[2]++;
                        previous = -2;
                        pos += 1;
                        return true;
                    }
                    // A follower of 128–160 settles the guess on slot 1 and consumes both bytes.
                    if (bytes[pos + 1] > 127 && bytes[pos + 1] < 161 && counts[1] != -1)
                    {
                        counts[1] += 1;
                        guess = 1;
                        previous = -2;
                        pos += 2;
                        return true;
                    }
                    return false;
                }
            }

            // 0x8F で始まる文字
            if (bytes[pos] == 143 && pos + 2 <= end)
            {
                if ((guess == 2 || guess == -1) && counts[2] != -1)
                {
                    // Both followers must be 161–254. A 253 or 254 among them settles the guess on
                    // slot 2 and skips two bytes; otherwise only one byte is skipped.
                    if (bytes[pos + 1] > 160 && bytes[pos + 1] < 255 && bytes[pos + 2] > 160 && bytes[pos + 2] < 255)
                    {
                        counts[2] += 1;
                        previous = -2;
                        if (bytes[pos + 1] == 253 || bytes[pos + 1] == 254 || bytes[pos + 2] == 253 || bytes[pos + 2] == 254)
                        {
                            pos += 2;
                            guess = 2;
                            return true;
                        }
                        pos += 1;
                        return true;
                    }
                    if (bytes[pos + 1] > 127 && bytes[pos + 1] < 161 && counts[1] != -1)
                    {
                        counts[1] += 1;
                        guess = 1;
                        previous = -2;
                        pos += 2;
                        return true;
                    }
                    return false;
                }
            }

            // 0x80～0xA0 で始まる文字
            if (bytes[pos] > 127 && bytes[pos] < 161)
            {
                // Lead bytes 128–160 that are not consumed above score slot 1 and fix the guess
                // there.
                if ((guess == 1 || guess == -1) && counts[1] != -1)
                {
                    counts[1]++;
                    guess = 1;
                    previous = -2;
                    pos += 1;
                    return true;
                }
            }

            // 0xA1～0xDF で始まる文字
            if (bytes[pos] > 160 && bytes[pos] < 224)
            {
                // Bytes 161–223 are read here only when the previous step did not complete a
                // character.
                if ((guess == -1 || guess == 1) && previous != -2 && counts[1] != -1)
                {
                    if (pos + 1 <= end)
                    {
                        // Example: 164 162, with both slots open, scores slot 2, sets previous to
                        // 2 and consumes both bytes.
                        if ((bytes[pos] == 164 && bytes[pos + 1] > 160 && bytes[pos + 1] < 244)
                            || (bytes[pos] == 165 && bytes[pos + 1] > 160 && bytes[pos + 1] < 247 && counts[2] != -1))
                        {
                            counts[2]++;
                            previous = 2;
                            pos += 2;
                            return true;
                        }
                        // A follower of 224–254 points to slot 2; a 253 or 254 in the next two
                        // bytes settles the guess and skips two bytes.
                        if (bytes[pos + 1] > 223 && bytes[pos + 1] < 255 && counts[2] != -1)
                        {
                            counts[2] += 1;
                            previous = -2;
                            if (bytes[pos + 1] == 253 || bytes[pos + 1] == 254 || (pos + 2 <= end && (bytes[pos + 2] == 253 || bytes[pos + 2] == 254)))
                            {
                                pos += 2;
                                guess = 2;
                                return true;
                            }
                            pos += 1;
                            return true;
                        }
                    }
                    // Otherwise the byte counts as a one-byte character for slot 1, without fixing
                    // the guess.
                    counts[1] += 1;
                    previous = -2;
                    pos += 1;
                    return true;
                }
            }

            // 0xA1～0xFE で始まる文字
            if (bytes[pos] > 160 && bytes[pos] < 255)
            {
                if ((guess == 2 || guess == -1) && counts[2] != -1)
                {
                    // The last rule for 161–254 scores slot 2 and advances one byte, and settles
                    // the guess only if the next byte is 253 or 254.
                    counts[2]++;
                    previous = -2;
                    pos += 1;
                    if (pos <= end && (bytes[pos] == 253 || bytes[pos] == 254))
                    {
                        guess = 2;
                    }
                    return true;
                }
            }

            // No rule matched, so pos is left unchanged.
            return false;
        }
    }
}
