/*
 * Wraps a non-null object and drops the reference when disposed. Subclasses read the object
 * through Object, which returns null after disposal, while the public NativeObject throws
 * ObjectDisposedException instead.
 */
using System;

namespace Bradeto
{
    public class Encapsulation<T> : StandardDisposable where T : class
    {
        private T _Object;

        public Encapsulation(T aObject)
        {
            if (aObject == null)
            {
                // Because null is rejected here, a null _Object later can only mean that OnDispose
                // has run.
                throw new NullReferenceException();
            }
            _Object = aObject;
        }

        protected override void OnDispose(EventArgs e)
        {
            _Object = null;
            base.OnDispose(e);
        }

        protected T Object
        {
            get { return _Object; }
        }

        public T NativeObject
        {
            get
            {
                if (_Object == null)
                {
                    throw new ObjectDisposedException("");
                }
                return _Object;
            }
        }
    }
}
