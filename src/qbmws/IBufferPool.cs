namespace qbmws
{
	internal interface IBufferPool<T>
	{
		zhrmm<T> Rent(int size);
		void Return(zhrmm<T> buffer);
		T[] RentArray(int size);
		void ReturnArray(T[] buffer);
	}
}
