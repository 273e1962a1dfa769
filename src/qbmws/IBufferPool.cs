/*
 * Rents and returns buffers either wrapped as RentedBlock or as bare arrays.
 */
namespace qbmws
{
	internal interface IBufferPool<T>
	{
		RentedBlock<T> Rent(int size);
		void Return(RentedBlock<T> buffer);
		T[] RentArray(int size);
		void ReturnArray(T[] buffer);
	}
}
