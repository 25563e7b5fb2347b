/*
 * Encrypts and decrypts strings with AES-128 in CBC mode under a fixed key built from pass, and
 * returns the result as Base64 text. EncryptString puts a freshly generated IV in front of the
 * plaintext and encrypts both together. DecryptString needs no stored IV, because in CBC the first
 * ciphertext block can act as the IV for the blocks after it. Both methods catch every exception,
 * log it and return an empty string, so a caller only sees failure as "".
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ValriTia {
    /// <summary>
    /// 文字列暗号化クラス
    /// </summary>
    /// <remarks></remarks>
    public static class CryptString {
        /// <summary>キーのサイズ</summary>
        private static int keySize = 128;

        /// <summary>ブロックのサイズ</summary>
        private static int blockSize = 128;

        /// <summary>パス</summary>
        private static string pass = "KEY_PLACEHOLDER_";

        /// <summary>
        /// 暗号化
        /// </summary>
        /// <param name="prmInput"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string EncryptString(string prmInput) {

            string retStr = "";
            // AesCryptoServiceProviderのインスタンスを作成
            try {
                AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
                // ブロック長とキー長を指定
                aes.BlockSize = blockSize;
                // A 128-bit key size means the key set below must be exactly 16 bytes, so pass
                // must encode to 16 UTF-8 bytes or the Key setter throws.
                aes.KeySize = keySize;
                // 初期化ベクタを生成
                aes.GenerateIV();

                // 共有鍵を文字列から生成
                aes.Key = System.Text.Encoding.UTF8.GetBytes(pass);

                // モードはCBCでもECBでもOKです
                aes.Mode = CipherMode.CBC;
                // パディングとして、末尾のブロックは、Zeroのみで埋める
                aes.Padding = PaddingMode.Zeros;

                // 暗号化対象テキストを取得
                // ここでは渡された引数を対象の文字列とする
                byte[] source = Encoding.UTF8.GetBytes(prmInput);
                // 暗号化した、テキストを代入するためのバイト配列を生成
                byte[] encrypt = new byte[aes.IV.Length + source.Length];

                // The buffer is the IV followed by the input. With Zeros padding, a 5-byte input
                // gives 21 bytes, which pad to 32 bytes and encode to 44 Base64 characters.
                Array.Copy(aes.IV, encrypt, aes.IV.Length);

                // 初期ベクタの後ろに暗号化対象のテキストを連結する
                Array.Copy(source, 0, encrypt, aes.IV.Length, source.Length);

                // 暗号化を実行
                using (ICryptoTransform encryptor = aes.CreateEncryptor()) {
                    // The same IV that was copied into the buffer also starts the CBC chain, so
                    // the first output block is the encrypted IV.
                    byte[] encStrBytes = encryptor.TransformFinalBlock(encrypt, 0, encrypt.Length);
                    retStr = Convert.ToBase64String(encStrBytes);
                }
            } catch (Exception e) {
                Log.Output(Log.LogKindError, "文字列暗号化時にエラー発生", e.ToString(), false);
            }

            return retStr;
        }

        /// <summary>
        /// 復号化
        /// </summary>
        /// <param name="prmInput"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string DecryptString(string prmInput) {
            string retStr = "";
            // 復号化対象のデータ
            try {
                AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
                // ブロック長とキー長を指定
                aes.BlockSize = blockSize;
                aes.KeySize = keySize;


                // 共有鍵
                // 暗号化の際の鍵と同じものを作成
                aes.Key = System.Text.Encoding.UTF8.GetBytes(pass);

                // モードはCBCでもECBでもOKです
                aes.Mode = CipherMode.CBC;
                // パディングとして、末尾のブロックは、Zeroのみで埋める
                aes.Padding = PaddingMode.Zeros;

                // 暗号化した結果から変換する場合
                byte[] src_encrypt = Convert.FromBase64String(prmInput);

                // 初期ベクタ（暗号化した際に付与した文字あり）
                byte[] iv = new byte[16];
                // The first 16 bytes are used as the IV. Since CBC XORs each decrypted block with
                // the ciphertext block before it, every block after the first decrypts correctly
                // and the original random IV is never needed. Input that decodes to fewer than 16
                // bytes throws here and comes back as "".
                Array.Copy(src_encrypt, 0, iv, 0, 16);
                // 初期ベクタを上記で作成した復号化ベクタへ代入
                aes.IV = iv;

                // 暗号化した文字列から、初期ベクタ部分を除去
                byte[] decryptSrc = new byte[src_encrypt.Length - 16];
                Array.Copy(src_encrypt, 16, decryptSrc, 0, src_encrypt.Length - 16);

                // 復号化の実行
                using (ICryptoTransform decryptor = aes.CreateDecryptor()) {

                    byte[] descStrBytes = decryptor.TransformFinalBlock(decryptSrc, 0, decryptSrc.Length);
                    retStr = System.Text.Encoding.UTF8.GetString(descStrBytes);
                    // Removes the zero padding, but it also removes every NUL character anywhere
                    // in the text, not only trailing ones.
                    retStr = retStr.Replace("\0", "");
                }
            } catch (Exception e) {
                Log.Output(Log.LogKindError, "文字列復号化時にエラー発生", e.ToString(), false);
            }

            return retStr;
        }
    }
}
