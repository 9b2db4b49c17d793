/*
 * Stream over a base stream that applies one shared ICryptoTransform on both read and write. Reads
 * go through a single read-mode CryptoStream created up front, while each Write builds its own
 * write-mode CryptoStream and finishes it at once. Length, Position, Seek and SetLength act on the
 * base stream's bytes, not the transformed ones. Dispose closes the base stream and nulls the
 * fields, so later calls throw ObjectDisposedException.
 */
using System.IO;
using System.Security.Cryptography;

namespace BRARIMEX.Security.Cryptography
{
	public sealed class DuplexCryptoStream : Stream
	{
		private Stream _stream;
		private CryptoStream _reader;
		private ICryptoTransform _transform;

		public DuplexCryptoStream(Stream stream, ICryptoTransform transform)
		{
			_stream = stream;
			_transform = transform;
			_reader = new CryptoStream(stream, transform, CryptoStreamMode.Read);
		}

		public override bool CanRead
		{
			get { return _stream != null && _stream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return _stream != null && _stream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return _stream != null && _stream.CanWrite; }
		}

		public override long Length
		{
			get
			{
				if (_stream == null)
					throw new System.ObjectDisposedException(GetType().FullName);

				return _stream.Length;
			}
		}

		public override long Position
		{
			get
			{
				if (_stream == null)
					throw new System.ObjectDisposedException(GetType().FullName);
				return _stream.Position;
			}
			set
			{
				if (_stream == null)
					throw new System.ObjectDisposedException(GetType().FullName);
				_stream.Position = value;
			}
		}

		public override void Flush()
		{
			if (_stream == null)
				throw new System.ObjectDisposedException(GetType().FullName);
			_stream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			if (_stream == null)
				throw new System.ObjectDisposedException(GetType().FullName);
			return _stream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			if (_stream == null)
				throw new System.ObjectDisposedException(GetType().FullName);
			_stream.SetLength(value);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (_stream == null || _transform == null)
				throw new System.ObjectDisposedException(GetType().FullName);

			// A zero or negative count returns 0 without touching the CryptoStream.
			return count > 0 ? _reader.Read(buffer, offset, count) : 0;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (_stream == null || _transform == null)
				throw new System.ObjectDisposedException(GetType().FullName);

			// leaveOpen keeps the base stream open when this writer is cleared; FlushFinalBlock
			// ends the transform on every call, so two Writes produce two separately finished runs
			// of output, e.g. each padded for a padding cipher.
			var writer = new CryptoStream(_stream, _transform, CryptoStreamMode.Write, true);
			writer.Write(buffer, offset, count);
			writer.FlushFinalBlock();
			writer.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// Each resource is closed in its own try, so a failure is logged through Unity
					// and the remaining steps still run; finally nulls the field either way.
					if (_stream != null) try { _stream.Close(); }
						catch (System.Exception e) { UnityEngine.Debug.LogException(e); }
						finally { _stream = null; }

					if (_transform != null) try { _transform.Dispose(); }
						catch (System.Exception e) { UnityEngine.Debug.LogException(e); }
						finally { _transform = null; }

					if (_reader != null) try { _reader.Close(); }
						catch (System.Exception e) { UnityEngine.Debug.LogException(e); }
						finally { _reader = null; }
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}
}
