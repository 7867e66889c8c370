using System;

namespace ObvoTra
{
    /// <summary>
    /// A value that tells its listeners when it is set.
    /// </summary>
    public class Data<T>
    {
        private T _value;

        public event Action<T> OnChange;

        public T Get()
        {
            return _value;
        }

        public void Set(T value)
        {
            _value = value;
            OnChange?.Invoke(value);
        }
    }
}
