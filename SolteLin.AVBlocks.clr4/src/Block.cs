using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// The abstract base class for all AVBlocks blocks.
	/// </summary>
    public abstract class Block : IDisposable
    {
        /// <summary>
        /// Disposes the encapsulated native Block instance.
        /// </summary>
        /// <remarks>Disposing the native 
        /// AVBlocks block causes the 
        /// current managed instance of Block
        /// to stop functioning.
        /// </remarks>
        public abstract void Dispose();

		/// <summary>
		/// Gets the block's input MediaSocket's.
		/// </summary>
        public abstract MediaSocketList Inputs { get; }

		/// <summary>
		/// Gets the block's output MediaSocket's
		/// </summary>
        public abstract MediaSocketList Outputs { get; }

		/// <summary>
		/// Opens the current instance of Block.
		/// </summary>
		/// <returns>
		/// true on success and false otherwise.
		/// </returns>
        public abstract bool Open();

		/// <summary>
		/// Pushes a MediaSample of managed data to an input MediaSocket.
		/// </summary>
		/// <param name="inputIndex">The input index.</param>
		/// <param name="inputSample">The input sample.</param>
		/// <returns>
		/// true on success and false otherwise.
		/// </returns>
        public abstract bool Push(int inputIndex, MediaSample inputSample);

		/// <summary>
		/// Pushes a MediaSample of unmanaged data to an input MediaSocket.
		/// This method is meant for performance critical components,
		/// always use the managed Push method if you are not sure about 
		/// your performance metrics.
		/// </summary>
		/// <param name="inputIndex">The input index.</param>
		/// <param name="inputSample">The input sample.</param>
		/// <returns></returns>
		/// <seealso cref="Push"/>
        public abstract bool PushUnmanaged(int inputIndex, MediaSample inputSample);
		
		/// <summary>
		/// Pulls a MediaSample of managed data from an output MediaSocket.
		/// </summary>
		/// <param name="outputIndex">The index of the output MediaSocket where the data is pulled from.</param>
		/// <param name="outputSample">The output sample.</param>
		/// <returns>
		/// true on success and false otherwise.
		/// </returns>
        public abstract bool Pull(out int outputIndex, MediaSample outputSample);
		
		/// <summary>
		/// Pulls a MediaSample of unmanaged data from an output MediaSocket.
		/// This method is meant for performance critical components,
		/// always use the managed version of Pull if you are not sure about 
		/// your performance metrics.
		/// </summary>
		/// <param name="outputIndex">The output index.</param>
		/// <param name="outputSample">The output sample.</param>
		/// <returns></returns>
		/// <seealso cref="Pull"/>
        public abstract bool PullUnmanaged(out int outputIndex, MediaSample outputSample);
		
		/// <summary>
		/// Closes the current instance of Block.
		/// </summary>
        public abstract void Close();
		
		/// <summary>
		/// Flushes unprocessed data in Block.
		/// </summary>
		/// <returns>
		/// true on success and false otherwise.
		/// </returns>
        public abstract bool Flush();
		
		/// <summary>
		/// Notifies the Block that the end of the stream has been reached on a specified input.
		/// </summary>
		/// <param name="inputIndex">The input index.</param>
		/// <returns>
		/// true on success and false otherwise.
		/// </returns>
        public abstract bool EndOfStream(int inputIndex);

		/// <summary>
		/// Gets the last error information.
		/// </summary>
        public abstract ErrorInfo Error { get; }
    }
}
