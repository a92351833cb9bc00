/*
 * Converts half-width katakana in a string to full-width form, and provides Triple DES encryption
 * of strings with Base64 output. The key and IV are derived anew on every call by hashing constant
 * strings with MD5 and keeping 16 bytes of the hex text.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Meldaria
{
	public static class Utils
	{
		public static string HalfKanaToFull(string str)
		{
			Logger.Debug("string before convert=" + str);
			// The two arrays must stay the same length and line up by index.
			string[] hankakuSrc = {
				"ｳﾞ","ｶﾞ","ｷﾞ",
				"ｸﾞ","ｹﾞ","ｺﾞ",
				"ｻﾞ","ｼﾞ","ｽﾞ",
				"ｾﾞ","ｿﾞ","ﾀﾞ",
				"ﾁﾞ","ﾂﾞ","ﾃﾞ","ﾄﾞ",
				"ﾊﾞ","ﾋﾞ","ﾌﾞ",
				"ﾍﾞ","ﾎﾞ","ﾊﾟ",
				"ﾋﾟ","ﾌﾟ","ﾍﾟ",
				"ﾎﾟ","ﾞ",
				"｡","｢","｣","､","･",

				/*直接置換*/
				"ｦ","ｧ","ｨ",
				"ｩ","ｪ","ｫ",
				"ｬ","ｭ","ｮ",
				"ｯ","ｰ",
				
				
				/*直接置換*/
				"ｱ","ｲ","ｳ","ｴ","ｵ",
				"ｶ","ｷ","ｸ","ｹ","ｺ",
				"ｻ","ｼ","ｽ","ｾ","ｿ",
				"ﾀ","ﾁ","ﾂ","ﾃ","ﾄ",
				"ﾅ","ﾆ","ﾇ","ﾈ","ﾉ",
				"ﾊ","ﾋ","ﾌ","ﾍ","ﾎ",
				"ﾏ","ﾐ","ﾑ","ﾒ","ﾓ",
				"ﾔ","ﾕ","ﾖ",
				"ﾗ","ﾘ","ﾙ","ﾚ","ﾛ",
				"ﾜ","ﾝ"
				,"ﾟ"
			};

			string[] zenkakuDst = {
				"ヴ","ガ","ギ",
				"グ","ゲ","ゴ",
				"ザ","ジ","ズ",
				"ゼ","ゾ","ダ",
				"ヂ","ヅ","デ","ド",
				"バ","ビ","ブ",
				"ベ","ボ","パ",
				"ピ","プ","ペ",
				"ポ","゛",
				"。","「","」","、","・",

				/*直接置換*/
				"ヲ","ァ","ィ",
				"ゥ","ェ","ォ",
				"ャ","ュ","ョ",
				"ッ","ー",
				
				/*直接置換*/
				"ア","イ","ウ","エ","オ",
				"カ","キ","ク","ケ","コ",
				"サ","シ","ス","セ","ソ",
				"タ","チ","ツ","テ","ト",
				"ナ","ニ","ヌ","ネ","ノ",
				"ハ","ヒ","フ","ヘ","ホ",
				"マ","ミ","ム","メ","モ",
				"ヤ","ユ","ヨ",
				"ラ","リ","ル","レ","ロ",
				"ワ","ン"
				,"゜"
			};

			// Replacements run in array order over the whole string. Two-character voiced pairs
			// come before the single characters, so a pair becomes one combined character rather
			// than a base character plus a separate mark; lone marks are handled by later entries.
			for ( int i = 0; i < hankakuSrc.Length; i++ )
			{
				str = str.Replace( hankakuSrc[i], zenkakuDst[i] );
			}

			Logger.Debug("string after convert=" + str);
			return str;
		}

		/// <summary>
		/// 簡単なデータ暗号化/複号化クラス
		/// </summary>
		public static class Encrypt
		{
			//暗号化に使うキー文字列
			private const string stringKey = "KEY_PLACEHOLDER_1";
			private const string stringKeySeed = "KEY_PLACEHOLDER_2";

			//暗号化に使うベクタ文字列
			private const string stringIV = "IV_PLACEHOLDER_1";
			private const string stringIVSeed = "IV_PLACEHOLDER_2";

			/// <summary>
			/// データ暗号化
			/// </summary>
			/// <param name="stringData">暗号化したいデータ</param>
			/// <returns>暗号化されたデータ</returns>
			public static string EncryptData(string stringData)
			{
				//空文字はそのまま返す
				if (string.IsNullOrEmpty(stringData)) return "";

				//暗号化キー作成
				byte[] keyByte = GetDesKey();
				// Both methods derive the same key and IV, which is why DecryptData reverses
				// EncryptData.
				byte[] vByte   = GetDesIV();

				//暗号化したいデータをバイト配列へ
				byte[] stringByte = System.Text.Encoding.Unicode.GetBytes(stringData);

				//暗号処理サービスプロバイダ生成
				TripleDESCryptoServiceProvider Csp = new TripleDESCryptoServiceProvider();

				//バイト配列入出力ストリーム生成
				MemoryStream outStream = new MemoryStream();

				//暗号化OBJ生成
				//[引数1：暗号化したいデータの入出力ストリーム]
				//[引数2：暗号化OBJ]
				//[引数3：書込専用]
				CryptoStream cs = new CryptoStream(outStream, Csp.CreateEncryptor(keyByte, vByte), CryptoStreamMode.Write);

				//暗号化したいデータを暗号化ストリームに書込
				cs.Write(stringByte, 0, stringByte.Length);
				// Closing flushes the final padded block into outStream; reading outStream before
				// this would miss it.
				cs.Close();

				//暗号化された結果をバイト配列に取出す
				byte[] outByte = outStream.ToArray();

				//入出力ストリームクローズ
				outStream.Close();

				//暗号化した結果をBASE64形式で文字列化して返す
				return System.Convert.ToBase64String(outByte);
			}

			/// <summary>
			/// データ複号化
			/// </summary>
			/// <param name="stringData">複号化したいデータ</param>
			/// <returns>複号化されたデータ</returns>
			public static string DecryptData(string stringData)
			{
				//空文字はそのまま返す
				if (string.IsNullOrEmpty(stringData)) return "";

				//暗号化キー作成
				byte[] keyByte = GetDesKey();
				// Invalid Base64 input throws here, before any decryption.
				byte[] vByte   = GetDesIV();

				//複号化したいデータ(BASE64形式の文字列)をバイト配列に
				byte[] stringByte = System.Convert.FromBase64String(stringData);

				//暗号処理サービスプロバイダ生成
				TripleDESCryptoServiceProvider Csp = new TripleDESCryptoServiceProvider();

				//バイト配列入出力ストリーム生成
				MemoryStream outStream = new MemoryStream();

				//複号化OBJ生成
				//[引数1：複号化したいデータの入出力ストリーム]
				//[引数2：複号化OBJ]
				//[引数3：書込専用]
				CryptoStream cs = new CryptoStream(outStream, Csp.CreateDecryptor(keyByte, vByte), CryptoStreamMode.Write);

				//複号化したいデータを複号化ストリームに書込
				cs.Write(stringByte, 0, stringByte.Length);
				// For decryption, Close also checks and strips the padding, so wrong data or a
				// wrong key throws here.
				cs.Close();

				//複号化された結果をバイト配列に取出す
				byte[] outByte = outStream.ToArray();

				//入出力ストリームクローズ
				outStream.Close();

				//複号化した結果を文字列化して返す
				return System.Text.Encoding.Unicode.GetString(outByte);
			}

			/// <summary>
			/// DES暗号化/複号化キー作成
			/// </summary>
			/// <returns></returns>
			private static byte[] GetDesKey()
			{
				// MD5 of the two key constants joined; GetDesIV does the same with the IV
				// constants.
				return CreateKey(stringKey + stringKeySeed);
			}

			/// <summary>
			/// DES暗号化/複号化ベクタ作成
			/// </summary>
			/// <returns></returns>
			private static byte[] GetDesIV()
			{
				return CreateKey(stringIV + stringIVSeed);
			}

			/// <summary>
			/// 特定の文字列から[16Byte]のバイト配列を作る
			/// </summary>
			/// <param name="str">ベースとなる文字列</param>
			/// <returns></returns>
			private static byte[] CreateKey(string str)
			{
				// The 16-byte MD5 hash becomes 32 lowercase hex characters, and the first 16 are
				// kept as ASCII bytes, so each byte is a character from '0'-'9' or 'a'-'f'.
				byte len = 16;

				//ハッシュOBJ作成
				MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

				//ハッシュ値作成
				byte[] keyBase = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(str));

				//バイト配列 → 文字列 → 小文字に変換 → ハイフン除去
				string keyStr  = System.BitConverter.ToString(keyBase).ToLower().Replace("-", "");

				//ビットカウンタ生成
				byte[] byteCnt = new byte[len];

				//文字列 → バイト配列
				byte[] keyByte = System.Text.Encoding.ASCII.GetBytes(keyStr);

				/*文字配列からビット配列に切り分け*/
				for (int i = 0; i < len; i++)
				{
					// Copies the first 16 characters, which is the hex text of the first 8 hash
					// bytes.
					byteCnt[i] = keyByte[i];
				}

				return (byteCnt);
			}

		}
	}
}
