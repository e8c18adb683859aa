/*
 * Transforms a byte stream by XORing it with a 16-byte key mixed from MD5 hashes of a passcode and
 * a block number. SetPasscode must precede DeriveBlockKey, which must precede Encrypt. Encrypt
 * loops reading into one shared buffer, XORing in place and writing, until a read returns fewer
 * bytes than the buffer holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class AesEncryptor
{
	private byte[] _passcodeHash;
	private byte[] _blockKey;
	private readonly byte[] _buffer;
	private readonly MD5 _md5 = MD5.Create();
	private readonly int _buffSize = 16 * Math.Max(1, 5952);

	public AesEncryptor()
	{
		_buffer = new byte[_buffSize];
	}

	public void SetPasscode(string passcode)
	{
		MemoryStream memoryStream = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(memoryStream, new UTF8Encoding(false));
		streamWriter.Write(passcode);
		streamWriter.Flush();
		memoryStream.Position = 0L;
		_passcodeHash = _md5.ComputeHash(memoryStream);
	}

	public void DeriveBlockKey(long blockNumber)
	{
		_blockKey = _md5.ComputeHash(BitConverter.GetBytes(blockNumber));
		for (int i = 0; i < 16; i++)
		{
			byte b = (byte)(_blockKey[i] ^ _passcodeHash[i]);
			// Zero key bytes, which would pass data through unchanged, become 53.
			_blockKey[i] = ((b != 0) ? b : (byte)53);
		}
	}

	public void XorInPlace(IList<byte> data)
	{
		int count = data.Count;
		for (int i = 0; i < count; i++)
		{
			// Key index is (i+1) mod 16, so byte 15 uses key byte 0.
			data[i] = (byte)(data[i] ^ _blockKey[(i + 1) & 0xF]);
		}
	}

	public async Task Encrypt(AsyncReader source, AsyncWriter target, CancellationToken cancellationToken)
	{
		ArraySegment<byte> segment;
		do
		{
			segment = await source.ReadSegmentAsync(_buffer, cancellationToken).ConfigureAwait(false);
			XorInPlace(segment);
			await target.WriteAsync(segment, cancellationToken).ConfigureAwait(false);
		}
		while (segment.Count >= _buffSize);
	}
}
