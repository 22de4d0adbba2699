using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DualConnector
{
    [Guid("C9AB99F8-F994-303A-8B45-DF63DD6B4376")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("DualConnector.StringConverter")]
    public class StringConverter : IStringConverter
    {
        public StringConverter() { }

        /// <summary>
        /// Получить в кодировке windows-1251 байты,
        /// соответствующие исходной строке в кодировке .NET (unicode)
        /// </summary>
        /// <param name="source">Исходная строка</param>
        /// <param name="result">Массив выходных байтов</param>
        /// <param name="lengthOfResult">Размер выходного массива</param>
        /// <returns>
        /// Полная необходимая длина выходного массива при result == null && lengthOfResult == 0
        /// Количество символов, которые записаны в выходной массив при result != null
        /// -1 в случае любой ошибки
        /// </returns>
        public int Get1251Bytes(string source, [Out] byte[] result, int lengthOfResult)
        {
            // Null or empty input returns -1, so an empty string cannot be told apart from an
            // error.
            if (String.IsNullOrEmpty(source))
                return -1;

            try
            {
                // Формируем необходимый двоичный массив
                Byte[] arr = Encoding.GetEncoding(1251).GetBytes(source);

                // Вариант при опросе длины результирующего массива
                if ((result == null) && (lengthOfResult == 0))
                    return arr.Length;

                // Других случаев быть не должно
                if ((result == null) || (lengthOfResult == 0))
                    return -1;

                // Обработка основного варианта - активного копирования массива
                int n = Math.Min(lengthOfResult, arr.Length);
                for (int i = 0; i < n; i++)
                    result[i] = arr[i];

                return n;
            }
            catch
            {
                // Случай неудачи 
                return -1;
            }
        }
    }
}
