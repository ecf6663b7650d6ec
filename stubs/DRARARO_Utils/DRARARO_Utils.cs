// Stand-in for the maker's library DRARARO_Utils, which can't be had: only the members BelsaTra uses.
using System;
using System.Data;
using System.Drawing;
using DRARARO_Utils.DBAccess;

namespace DRARARO_Utils
{
    /// <summary>
    /// Сущность, хранимая в репозитории.
    /// </summary>
    public interface IEntity
    {
    }

    public static class Consts
    {
        public enum ProcessingStatus { Instrumental = 1, Checked = 2, Completed = 3 }

        /// <summary>
        /// Типы классификаторов (cl_type терминов классификатора).
        /// </summary>
        public enum CL_Types { DirectiveType = 12 }

        public enum BorehollKind { Well, CombineWell, PauseWell, HoleWithFakePause, StaticZond, DynamicProbe, Visual }

        public enum BorehollType { Tube }

        public enum OrderTypes { }

        /// <summary>
        /// Статус обработки в том виде, в каком он хранится в БД.
        /// </summary>
        public static string GetProcessingStatus(int status)
        {
            if (!Enum.IsDefined(typeof(ProcessingStatus), status))
                throw new ArgumentOutOfRangeException(nameof(status));
            return ((ProcessingStatus)status).ToString();
        }
    }

    public static class CommonUtils
    {
        /// <summary>
        /// Пользователь, вошедший в систему. Вход не воспроизводится: его задаёт вызывающее приложение.
        /// </summary>
        public static int CurrentUserID { get; set; }

        /// <summary>
        /// Планшет, которому принадлежит точка; вне всех планшетов — 0 и пустое имя.
        /// </summary>
        public static int GetPlanshetByPoint(double x, double y, out string name)
        {
            var table = new DataTable();
            DBEngine.Fill(table, "select pl_id, pl_name from main.planshet where @p0 between pl_x_min and pl_x_max" +
                " and @p1 between pl_y_min and pl_y_max order by pl_id limit 1", x, y);
            name = table.Rows.Count == 0 ? null : (string)table.Rows[0]["pl_name"];
            return table.Rows.Count == 0 ? 0 : (int)table.Rows[0]["pl_id"];
        }

        /// <summary>
        /// Цвет из строки "R,G,B"; пустая строка — нет цвета.
        /// </summary>
        public static Color GetColorFromString(string color)
        {
            if (string.IsNullOrEmpty(color))
                return Color.Empty;
            string[] parts = color.Split(',');
            return Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
        }
    }

    public class ErrorLog
    {
        public void LogError(string code, string message)
        {
            Console.Error.WriteLine("{0:u} [{1}] {2}", DateTime.Now, code, message);
        }
    }
}

namespace DRARARO_Utils.Common
{
    public interface IReflectiveVisitable
    {
    }
}

namespace DRARARO_Utils.MapServices
{
    /// <summary>
    /// Границы участка на карте.
    /// </summary>
    public class Bounds
    {
    }
}
