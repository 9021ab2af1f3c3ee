/*
 * Collects bytes in a growable buffer. Appends grow the backing array through Resize, which
 * increases capacity by half, or to the required size if that is larger. ToBytes returns a copy
 * trimmed to the bytes written, and Reset empties the builder but keeps its buffer.
 */
using System;
using System.Collections.Generic;

namespace Bradeto
{
    public class MessageBuilder
    {
        private byte[] _Buffer;
        private int _Capacity;
        private int _Count;

        public MessageBuilder(int aCapacity)
        {
            // Capacity never goes below 32, so small or negative requests still get a usable
            // buffer.
            _Capacity = Math.Max(aCapacity, 32);
            _Count = 0;
            _Buffer = new byte[_Capacity];
        }

        public MessageBuilder () : this(128)
        {
        }

        private void Resize(int aNewSize)
        {
            if (aNewSize > _Capacity)
            {
                // Example: at capacity 128, a need of 150 grows to 192, and a need of 300 grows
                // straight to 300.
                _Capacity += _Capacity / 2;
                if (aNewSize > _Capacity)
                {
                    _Capacity = aNewSize;
                }
                _Buffer = _Buffer.Resize(_Capacity);
            }
        }

        public void Append(byte b)
        {
            if (_Count >= _Capacity)
            {
                Resize(_Count + 1);
            }
            _Buffer[_Count++] = b;
        }

        public void Append(byte[] b)
        {
            int lLength = b.Length;
            Resize(_Count + lLength);
            b.CopyTo(_Buffer, _Count);
            _Count += lLength;
        }

        public void Reset()
        {
            _Count = 0;
        }

        public byte this [int aPos]
        {
            get { return _Buffer[aPos]; }
        }

        public byte[] ToBytes()
        {
            // Returns a new array of exactly Length bytes; the builder keeps its own buffer.
            return _Buffer.Resize(_Count);
        }

        public int Length
        {
            get { return _Count; }
        }
    }
}
