// Stand-in for UniRx: the observable interface the uFrame stand-in hands out, with Where and Subscribe.
using System;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            // Only values pass through: the source's OnCompleted is dropped and its OnError
            // throws, whereas UniRx's Where forwards both to the observer.
            return new AnonymousObservable<T>(observer => source.Subscribe(new AnonymousObserver<T>(value =>
            {
                if (predicate(value))
                    observer.OnNext(value);
            })));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext));
        }
    }

    internal class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return subscribe(observer);
        }
    }

    internal class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;

        public AnonymousObserver(Action<T> onNext)
        {
            this.onNext = onNext;
        }

        public void OnNext(T value)
        {
            onNext(value);
        }

        public void OnError(Exception error)
        {
            // This wraps the error in an InvalidOperationException, while UniRx's Subscribe
            // without an onError handler rethrows the error itself.
            throw new InvalidOperationException("Observable sequence failed", error);
        }

        public void OnCompleted()
        {
        }
    }
}
