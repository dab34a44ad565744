/*
 * Contract for commands that can run, be reverted, and be disposed.
 */
using System;

namespace iMailLight.Commands
{
  public interface ICommand : IDisposable
  {
    void Execute();
    void Undo();
  }
}
