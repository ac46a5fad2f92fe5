using System;
using System.Security.Cryptography;
public class HutchCheckedInt
{
	// size of the shift used to store the control bits
	private const int k_shift = 13;
	
	private static RijndaelManaged ms_enc;
	private static System.Random ms_rnd;
	
	// this is the encrypted form - used for checking
	private byte[] m_bytes;
	// this is the version that is xor'ed with a random number. it stores the original value + check data
	private ulong m_val;
	
	// random bytes used for obfuscation
	private byte[] m_temp;
	private ulong m_obf;
	
	// static constructor - call once to create the static stuff
	static HutchCheckedInt()
	{
		ms_enc = new RijndaelManaged();
		ms_rnd = new System.Random();
		// The key and IV exist only for this process, so encrypted bytes cannot be reused across
		// runs.
		ms_enc.GenerateIV();
		ms_enc.GenerateKey();
	}
	
	// non-static constructor
	public HutchCheckedInt(int v = 0)
	{
		m_bytes = new byte[16];
		m_temp = new byte[8];
		Store( v );
	}
	
	//
	// properties
	//
	
	// get or set value
	public int Value
	{
		get { return Retrieve(); }
		// Skipping equal values avoids re-encrypting and re-randomising.
		set { if( Retrieve() != value ) Store(value); }
	}
	
	// check that it is still valid
	public bool Valid { get { return Decrypt() == Retrieve(); } }
	
	// unconditionally fix the internal bits
	public void Fix()
	{
		Store( Decrypt() );
	}
	
	// check and fix in single call
	public bool CheckAndFix()
	{
		bool valid = true;
		
		int plaintext = Decrypt();
		int cleartext = Retrieve();
		
		if( plaintext != cleartext )
		{
			// The encrypted copy is treated as authoritative, and the xor copy is rebuilt from it.
			Store( plaintext );
			valid = false;
		}
		return valid;
	}
	
	//
	// main methods (private), Value simply wraps Store() and Retrieve()
	//
	
	private void Store( int v )
	{
		Encrypt( v );
		
		// get a random number, reject zero as this is most easily attacked	
		uint rnd = (uint)ms_rnd.Next();
		while (rnd == 0) rnd = (uint)ms_rnd.Next();
		
		// lower control bits - mask
		uint lower_mask = ((1u << k_shift) - 1);
		
		// get 8 more random bytes for obfuscation
		ms_rnd.NextBytes(m_temp);
		
		// lower control bits
		ulong lower = (rnd & lower_mask);
		
		// upper control bits - mask as complement of lower mask
		// note: make sure it is 64 bit before we shift
		ulong upper = ((ulong)(rnd & (~lower_mask))) << 45;
		
		// obfuscation value
		m_obf = BitConverter.ToUInt64(m_temp, 0);
		
		// encrypted value
		m_val = ((ulong)v << k_shift) | lower | upper;
		
		// store
		m_val ^= m_obf;
	}
	
	private int Retrieve()
	{
		// Shifting right 13 and casting to int keeps bits 13 to 44, which drops the control bits
		// at both ends.
		return (int)( ( m_val ^ m_obf ) >> k_shift );
	}
	
	//
	// main encryption method
	//
	private void Encrypt( int v )
	{
		m_bytes[12] = (byte)(v & 0xff);
		m_bytes[13] = (byte)((v & 0xff00)>>8);
		m_bytes[14] = (byte)((v & 0xff0000)>>16);		
		m_bytes[15] = (byte)((v & 0xff000000)>>24);		
		ICryptoTransform trans = ms_enc.CreateEncryptor();
		// The four value bytes plus padding encrypt to one 16-byte block, which replaces m_bytes;
		// Decrypt reads all 16.
		m_bytes = trans.TransformFinalBlock(m_bytes,12,4);
	}

	//
	// main decryption method
	//
	private int Decrypt()
	{
		ICryptoTransform trans = ms_enc.CreateDecryptor();
		byte[] plaintext = trans.TransformFinalBlock(m_bytes,0,16);
		// Reassembles little-endian, matching the byte order Encrypt wrote.
		return plaintext[3]<<24|plaintext[2]<<16|plaintext[1]<<8|plaintext[0];
	}
}
