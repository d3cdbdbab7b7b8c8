using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IBusinessDocument : IBusinessObject
    {
        DateTime DateOccurred { get; }
    }
}
