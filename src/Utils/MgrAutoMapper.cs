/*
 * Builds one AutoMapper instance on first request and returns the stored instance afterwards. Its
 * maps convert both parameter classes to and from SoapManagerParams.
 */
using AutoMapper;
using MileLio.InterfacesShopping.SoapManager;

namespace MileLio.InterfacesShopping.Utils
{
    public class MgrAutoMapper
    {
        static IMapper mapper;

        static void InitMapper()
        {
            var mapperConfiguration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<BraraRenParams, SoapManagerParams>().ReverseMap();
                // RCodigoShopping is read from the nested WSConsxRUTContratoResponse rather than
                // matched by name.
                cfg.CreateMap<VellabexParams, SoapManagerParams>().ForMember(dest => dest.RCodigoShopping, opt => opt.MapFrom(src => src.WSConsxRUTContratoResponse.RCodigoShopping)).ReverseMap();
            });

            mapper = mapperConfiguration.CreateMapper();
        }

        public static IMapper GetMapper()
        {
            if (mapper == null)
                InitMapper();

            return mapper;
        }
    }
}
