/*
 * Dotted-decimal object identifiers held as string constants, covering ciphers, hashes,
 * signatures, key types, curves, password-based encryption and a few attributes.
 */
namespace qbmws
{
	internal static class Oids
	{
		/// <summary>
		/// Legacy ciphers under 1.2.840.113549.3, except DesCbc, which uses 1.3.14.3.2.
		/// </summary>
		public const string TripleDesCbc = "1.2.840.113549.3.7";
		public const string DesCbc = "1.3.14.3.2.7";
		public const string Rc2Cbc = "1.2.840.113549.3.2";
		public const string Rc4 = "1.2.840.113549.3.4";
		public const string Dsa = "1.2.840.10040.4.1";
		public const string DsaWithSha1 = "1.2.840.10040.4.3";
		/// <summary>
		/// Md4 and Md5 sit under 1.2.840.113549.2, as do the HMAC entries that follow, while Sha1
		/// is on a separate arc.
		/// </summary>
		public const string Md4 = "1.2.840.113549.2.4";
		public const string Md5 = "1.2.840.113549.2.5";
		public const string Sha1 = "1.3.14.3.2.26";
		public const string HmacSha1 = "1.2.840.113549.2.7";
		public const string HmacSha224 = "1.2.840.113549.2.8";
		public const string HmacSha256 = "1.2.840.113549.2.9";
		public const string HmacSha384 = "1.2.840.113549.2.10";
		public const string HmacSha512 = "1.2.840.113549.2.11";
		/// <summary>
		/// The SHA-2 digests end in 4, 1, 2 and 3, so their last arc does not follow output size.
		/// </summary>
		public const string Sha224 = "2.16.840.1.101.3.4.2.4";
		public const string Sha256 = "2.16.840.1.101.3.4.2.1";
		public const string Sha384 = "2.16.840.1.101.3.4.2.2";
		public const string Sha512 = "2.16.840.1.101.3.4.2.3";
		/// <summary>
		/// Three identifiers under one private enterprise arc, one on a .42 branch and two on .84.
		/// </summary>
		public const string VendorAlgorithm1 = "1.3.6.1.4.1.51682.42.1";
		public const string VendorAlgorithm2 = "1.3.6.1.4.1.51682.84.1";
		public const string VendorAlgorithm3 = "1.3.6.1.4.1.51682.84.2";
		/// <summary>
		/// Last arcs under 1.2.840.113549.1.1 run from 1 to 14 but are listed out of order, with 8
		/// and 9 further down as Mgf1 and PSpecified.
		/// </summary>
		public const string Rsa = "1.2.840.113549.1.1.1";
		public const string Md2WithRsa = "1.2.840.113549.1.1.2";
		public const string Md4WithRsa = "1.2.840.113549.1.1.3";
		public const string Md5WithRsa = "1.2.840.113549.1.1.4";
		public const string Sha1WithRsa = "1.2.840.113549.1.1.5";
		public const string RsaPss = "1.2.840.113549.1.1.10";
		public const string RsaOaep = "1.2.840.113549.1.1.7";
		/// <summary>
		/// The SHAKE-based RSA-PSS and ECDSA identifiers share 1.3.6.1.5.5.7.6 and end in 30 to 33.
		/// </summary>
		public const string RsaPssShake128 = "1.3.6.1.5.5.7.6.30";
		public const string RsaPssShake256 = "1.3.6.1.5.5.7.6.31";
		public const string Sha256WithRsa = "1.2.840.113549.1.1.11";
		public const string Sha384WithRsa = "1.2.840.113549.1.1.12";
		public const string Sha512WithRsa = "1.2.840.113549.1.1.13";
		public const string Sha224WithRsa = "1.2.840.113549.1.1.14";
		/// <summary>
		/// GnuEd25519 and Ed25519 are different strings, so matching one never matches the other.
		/// </summary>
		public const string GnuEd25519 = "1.3.6.1.4.1.11591.15.1";
		public const string X25519 = "1.3.101.110";
		public const string Ed25519 = "1.3.101.112";
		public const string Ed448 = "1.3.101.113";
		/// <summary>
		/// ECDSA with Sha1 ends in 4.1, and the SHA-2 variants end in 4.3.x.
		/// </summary>
		public const string EcdsaWithSha1 = "1.2.840.10045.4.1";
		public const string EcdsaWithSha224 = "1.2.840.10045.4.3.1";
		public const string EcdsaWithSha256 = "1.2.840.10045.4.3.2";
		public const string EcdsaWithSha384 = "1.2.840.10045.4.3.3";
		public const string EcdsaWithSha512 = "1.2.840.10045.4.3.4";
		public const string EcdsaWithShake128 = "1.3.6.1.5.5.7.6.32";
		public const string EcdsaWithShake256 = "1.3.6.1.5.5.7.6.33";
		public const string EcPublicKey = "1.2.840.10045.2.1";
		/// <summary>
		/// AES modes differ only in the last arc: 2, 22 and 42 for CBC, 6, 26 and 46 for GCM. One
		/// wrong digit selects another key size or mode.
		/// </summary>
		public const string Aes128Cbc = "2.16.840.1.101.3.4.1.2";
		public const string Aes192Cbc = "2.16.840.1.101.3.4.1.22";
		public const string Aes256Cbc = "2.16.840.1.101.3.4.1.42";
		public const string Aes128Gcm = "2.16.840.1.101.3.4.1.6";
		public const string Aes192Gcm = "2.16.840.1.101.3.4.1.26";
		public const string Aes256Gcm = "2.16.840.1.101.3.4.1.46";
		public const string ChaCha20Poly1305 = "1.2.840.113549.1.9.16.3.18";
		/// <summary>
		/// Three entries under 1.3.6.1.4.1.25258; the 2_5 entry is one level deeper than the other
		/// two.
		/// </summary>
		public const string BotanCipher3 = "1.3.6.1.4.1.25258.3.3";
		public const string BotanCipher2_5 = "1.3.6.1.4.1.25258.3.2.5";
		public const string BotanCipher102 = "1.3.6.1.4.1.25258.3.102";
		/// <summary>
		/// Blowfish modes differ only in the final arc, 1 to 4 for ECB, CBC, CFB and OFB.
		/// </summary>
		public const string BlowfishEcb = "1.3.6.1.4.1.3029.1.1.1";
		public const string BlowfishCbc = "1.3.6.1.4.1.3029.1.1.2";
		public const string BlowfishCfb = "1.3.6.1.4.1.3029.1.1.3";
		public const string BlowfishOfb = "1.3.6.1.4.1.3029.1.1.4";
		/// <summary>
		/// ML-KEM sizes end in 4.4.1 to 4.4.3 and ML-DSA sizes in 4.3.17 to 4.3.19, all under
		/// 2.16.840.1.101.3.
		/// </summary>
		public const string MlKem512 = "2.16.840.1.101.3.4.4.1";
		public const string MlKem768 = "2.16.840.1.101.3.4.4.2";
		public const string MlKem1024 = "2.16.840.1.101.3.4.4.3";
		public const string MlDsa44 = "2.16.840.1.101.3.4.3.17";
		public const string MlDsa65 = "2.16.840.1.101.3.4.3.18";
		public const string MlDsa87 = "2.16.840.1.101.3.4.3.19";
		/// <summary>
		/// NistP256 and Secp256R1 hold the same string, as do the 384 and 521 pairs, so a switch on
		/// these constants fails to compile if both names of a pair appear as case labels.
		/// </summary>
		public const string NistP256 = "1.2.840.10045.3.1.7";
		public const string NistP384 = "1.3.132.0.34";
		public const string NistP521 = "1.3.132.0.35";
		public const string BrainpoolP256R1 = "1.3.36.3.3.2.8.1.1.7";
		public const string BrainpoolP384R1 = "1.3.36.3.3.2.8.1.1.11";
		public const string BrainpoolP512R1 = "1.3.36.3.3.2.8.1.1.13";
		public const string Secp256K1 = "1.3.132.0.10";
		public const string Secp256R1 = "1.2.840.10045.3.1.7";
		public const string Secp384R1 = "1.3.132.0.34";
		public const string Secp521R1 = "1.3.132.0.35";
		public const string Mgf1 = "1.2.840.113549.1.1.8";
		public const string PSpecified = "1.2.840.113549.1.1.9";
		public const string ContentType = "1.2.840.113549.1.9.3";
		public const string TstInfo = "1.2.840.113549.1.9.16.1.4";
		/// <summary>
		/// Password-based encryption entries come from two arcs, 1.2.840.113549.1.5 and
		/// 1.2.840.113549.1.12.1, and the 3-key Triple-DES entry (.3) is listed after .6.
		/// </summary>
		public const string PbeWithMd5AndDesCbc = "1.2.840.113549.1.5.3";
		public const string PbeWithMd5AndRc2Cbc = "1.2.840.113549.1.5.6";
		public const string PbeWithSha1AndDesCbc = "1.2.840.113549.1.5.10";
		public const string PbeWithSha1AndRc2Cbc = "1.2.840.113549.1.5.11";
		public const string PbeWithShaAnd128BitRc4 = "1.2.840.113549.1.12.1.1";
		public const string PbeWithShaAnd40BitRc4 = "1.2.840.113549.1.12.1.2";
		public const string PbeWithShaAnd128BitRc2Cbc = "1.2.840.113549.1.12.1.5";
		public const string PbeWithShaAnd40BitRc2Cbc = "1.2.840.113549.1.12.1.6";
		public const string PbeWithShaAnd3KeyTripleDesCbc = "1.2.840.113549.1.12.1.3";
		public const string PbeWithShaAnd2KeyTripleDesCbc = "1.2.840.113549.1.12.1.4";
		/// <summary>
		/// Extended key usage identifier, under the 2.5.29 arc.
		/// </summary>
		public const string ExtendedKeyUsage = "2.5.29.37";
	}
}
