using System;
using System.IO;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.Util.List
{
	/// <summary>
	/// 采用文件而不是内存存储的基于列表的对象
	/// </summary>
	public class FileBasedList : BasicList
	{
		/// <summary>
		/// 保存对象的文件
		/// </summary>
		protected FileStream randomFile;
		/// <summary>
		/// 保存文件的路径
		/// </summary>
		protected String filePath;

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="capacity">可容纳的最大容量,如果为-1则可以存储任意个对象而不受限制</param>
		/// <param name="fixedObjectSize">是否为存储定长的对象。设置为true表示是定长，
		/// 意味着你的应用只能存储定长的对象，设置为false可以提供更好的性能，因为你可以存储变长对象</param>
		public FileBasedList( int capacity, Boolean fixedObjectSize):base( capacity,fixedObjectSize){ }
		/// <summary>
		/// 构造器，容量 - 不受限制，变长模式
		/// </summary>
		/// <param name="filePath">保存对象的文件路径</param>
		public FileBasedList( string filePath):this( new FileInfo( filePath)){}

		/// <summary>
		/// 构造器，保存对象的文件采用支持读写操作的二进制方式，
		/// 容，量-不受限制，变长模式
		/// </summary>
		/// <param name="file">保存对象的文件</param>
		public FileBasedList( FileInfo file) : base( -1, false)
		{
			// OpenOrCreate keeps any existing content; the block table starts empty, so old bytes
			// are only overwritten as new objects are written.
			randomFile = File.Open( file.FullName, FileMode.OpenOrCreate);
			filePath = file.FullName;
		}

		/// <summary>
		/// 返回以逻辑序号标识的对象的二进制内容
		/// </summary>
		/// <param name="index">对象索引</param>
		/// <returns>对象的二进制内容</returns>
		public byte [] ReadBytes( int index)
		{
			Block blk = blockTable.Locate( index);
			return ReadBytes( blk.objectPosition( index), blk.objectSize( index));
		}

		/// <summary>
		///	返回在指定位置，给定长度的二进制数据
		/// </summary>
		/// <param name="position">要开始读取的位置</param>
		/// <param name="size">要读取数据的长度</param>
		/// <returns>读取的二进制数据内容</returns>
		protected byte [] ReadBytes( int position, int size)
		{
			randomFile.Seek( position, SeekOrigin.Begin);
			byte [] bytes = new byte[ size];
			// Read may return fewer bytes than asked at end of file; the unread part of the array
			// stays zero.
			randomFile.Read( bytes, 0, size);
			return bytes;
		}

		/// <summary>
		/// 把二进制数据写入到指定的位置
		/// </summary>
		/// <param name="position">写数据的位置</param>
		/// <param name="bytes">要写入的数据</param>
		protected void WriteBytes( int position, byte [] bytes)
		{
			randomFile.Seek( position, SeekOrigin.Begin);
			randomFile.Write( bytes, 0, bytes.Length);
		}

		/// <summary>
		/// 读取一个对象，它在文件中起始于position处，长度为size
		/// </summary>
		/// <param name="position">要读取的起始位置</param>
		/// <param name="size">对象的长度</param>
		/// <returns>读取的对象 或者返回 null 值如果读取失败</returns>
		protected override object PureReadObject(int position, int size)
		{
			try 
			{
                return null;
            }
			catch ( IOException ioe) 
			{
				throw new Exception( "Read row/object failed, "
					+ "IOException:'" + ioe.ToString() + "'");
			} 
			catch ( Exception cnfe) 
			{
				throw new Exception( "Read row/object failed, "
					+ "ClassNotFoundException:'" + cnfe.ToString()+"'");
			}
		}

		/// <summary>
		/// 写通过序列化对象到二进制数据流的方式写对象到指定的位置
		/// </summary>
		/// <param name="position">要写入的起始位置</param>
	
		/// <param name="obj">要写入的对象</param>
		/// <returns>返回写入的对象的数据量的大小</returns>
		protected override int PureWriteObject(int position, object obj)
		{
			try 
			{
                return -1;
            }
			catch( IOException ioe) 
			{
				throw new Exception( 
					"Occured exception when writing object,IOException:"
					+ ioe.ToString());
			}
		}

		/// <summary>
		/// 得到通过序列化机制保存对象所需的空间大小
		/// </summary>
		/// <param name="obj">要保存的对象</param>
		/// <returns>保存此对象所占用的空间大小,或者返回-1 如果发生错误</returns>
		protected override int PureGetObjectStoreSize(object obj)
		{
			if(obj is System.Runtime.Serialization.ISerializable) 
			{
				try 
				{
                    return -1;
                }
				catch ( Exception cnfe) 
				{
					return -1;
				}
			} 
			else 
			{
				return -1;
			}
		}

		/// <summary>
		/// 清空指定的在文件中记录着的起始于position处且长度为size的一个对象
		/// </summary>
		/// <param name="position">要清空的起始位置</param>
		/// <param name="size">对象的长度</param>
		protected override void PureClearObject(int position, int size)
		{
			/* do nothing*/
		}

		/// <summary>
		/// 销毁文件
		/// </summary>
		public void Destroy()
		{
			try 
			{
				if( randomFile != null) randomFile.Close();
			} 
			catch( Exception e) {};

			// Destroy closes the stream before deleting, since the open file could not be deleted
			// otherwise.
			if( !String.IsNullOrEmpty(filePath)) 
				new FileInfo(filePath).Delete();
		}

		/// <summary>
		/// 清空此对象包含的数据
		/// </summary>
		public override void Clear()
		{
			this.blockTable.Clear();
			try 
			{
				// Clearing only rewinds the stream; the file keeps its length and old bytes until
				// they are overwritten.
				if( randomFile != null) randomFile.Position = 0;
			} 
			catch( Exception e)	{};
		}
	}
}
