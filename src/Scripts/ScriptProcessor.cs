/*
 * Runs a list of commands against one context in two phases. First, commands before the first one
 * whose BreakIfBuildingScene is true are readied and executed at once, without waiting for their
 * callbacks. After one frame, the rest are readied ahead of time while their summed LoadWeight
 * stays under 1. They are then executed one at a time, each waiting for its callback. completion
 * is called only after every remaining command has called back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Lorderix.Scripts
{
    public static class ScriptProcessor
    {
        // 一つのcontextに対して複数のCommandを実行する
        public static IEnumerator ProcessCoroutine( IContext context, List<Command> commands, Action completion )
        {
            var _commandQueue = new Queue<Command>( commands );
            var _readyCommandQueue = new Queue<Command>();

            // 「画面情報構築」コマンドは、"全ての情報が揃った状態"で呼び出してあげないと適切に動作しない
            // 画面情報構築コマンドの直前までのコマンドを先行実行しておく
            while ( 0 < _commandQueue.Count )
            {
                if ( _commandQueue.Peek().BreakIfBuildingScene ) break;

                var command = _commandQueue.Dequeue();
                command.Ready();
                // The empty callback means this phase does not wait, so an asynchronous command
                // here may finish after the next ones start.
                command.Execute( context, () => { } );
            }

            // Gives the up-front commands one frame before the waited phase begins.
            yield return null;

            while ( 0 < _commandQueue.Count || 0 < _readyCommandQueue.Count )
            {
                // _commandQueueから_readyCommandQueueへの移行
                while ( 0 < _commandQueue.Count && _readyCommandQueue.Sum( a => a.LoadWeight ) < 1f )
                {
                    var com = _commandQueue.Dequeue();
                    com.Ready();
                    _readyCommandQueue.Enqueue( com );
                }

                // _readyCommandQueueから先頭のものを取り出し、実行する
                // これが完了するまでは来ない
                bool done = false;
                // Never empty here: the inner loop adds at least one command whenever the ready
                // queue's sum is below 1.
                var command = _readyCommandQueue.Dequeue();
                command.Execute( context, () => { done = true; } );
                // A command that never calls its callback keeps the coroutine here, so neither
                // later commands nor completion run.
                while ( ! done )
                {
                    yield return null;
                }
            }

            completion();
        }
    }
}
