namespace Brarovo.Front.Api.BrivoVo
{
    public interface IBrivoVo
    {
        /// <summary>
        /// Возвращает секцию с настройками из конфигурационного файла
        /// </summary>
        /// <typeparam name="T">Тип, создаваемый на основе секции с настройками</typeparam>
        /// <param name="sectionName">Название секции в конфигурационном файле</param>
        T GetSection<T>(string sectionName) where T : new();
    }
}
