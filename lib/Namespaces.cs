// Namespaces that only a using line names, and that hold no type the code uses.
namespace VALNEVIK.Huxley.DataAccessLayer.Data { }
namespace VALNEVIK.Huxley.ProductManagement.Tp.Access { }
namespace VALNEVIK.Huxley.ServiceModel.Core { }
namespace VALNEVIK.Huxley.Services.API.ValidationService { }
namespace VALNEVIK.Huxley.Validation { }
