// The library's JS interop module, bundled by esbuild (npm run build) into wwwroot/dist/js/JSInteropAdapter.bundle.js.
import {
  ClassicEditor, Essentials, Paragraph, Heading, Bold, Italic, Strikethrough, List, BlockQuote, CodeBlock, Table, TableToolbar, Markdown
} from 'ckeditor5';
import 'ckeditor5/ckeditor5.css';
import TurndownService from 'turndown';
import { lint } from 'markdownlint/sync';
import { formatLintResults } from 'markdownlint/helpers';
import { Editor, rootCtx, defaultValueCtx } from '@milkdown/kit/core';
import {
  commonmark, toggleStrongCommand, toggleEmphasisCommand, wrapInOrderedListCommand, wrapInBulletListCommand, wrapInBlockquoteCommand,
  createCodeBlockCommand
} from '@milkdown/kit/preset/commonmark';
import { gfm, toggleStrikethroughCommand, insertTableCommand } from '@milkdown/kit/preset/gfm';
import { history, undoCommand, redoCommand } from '@milkdown/kit/plugin/history';
import { listener, listenerCtx } from '@milkdown/kit/plugin/listener';
import { callCommand, getMarkdown } from '@milkdown/kit/utils';
import '@milkdown/kit/prose/view/style/prosemirror.css';
import '@milkdown/kit/prose/tables/style/tables.css';

// markdownlint configs by MarkdownPresets value.
const lintConfigs = [{ default: true }];

const ckEditorCommands = {
  toggleBold: 'bold', toggleItalic: 'italic', toggleStrikethrough: 'strikethrough', insertTable: 'insertTable',
  wrapInOrderList: 'numberedList', wrapInUnorderList: 'bulletedList', wrapInBlockQuote: 'blockQuote',
  wrapInCodeBlock: 'codeBlock', toggleUndo: 'undo', toggleRedo: 'redo'
};

const milkdownCommands = {
  toggleBold: toggleStrongCommand, toggleItalic: toggleEmphasisCommand, toggleStrikethrough: toggleStrikethroughCommand,
  insertTable: insertTableCommand, wrapInOrderList: wrapInOrderedListCommand, wrapInUnorderList: wrapInBulletListCommand,
  wrapInBlockQuote: wrapInBlockquoteCommand, wrapInCodeBlock: createCodeBlockCommand, toggleUndo: undoCommand, toggleRedo: redoCommand
};

// Markdown heading levels map one to one, so that `# x` stays `# x`.
const headingOptions = [{ model: 'paragraph', title: 'Paragraph', class: 'ck-heading_paragraph' }, ...[1, 2, 3, 4, 5, 6].map(level =>
  ({ model: `heading${level}`, view: `h${level}`, title: `Heading ${level}`, class: `ck-heading_heading${level}` }))];

export const parseHtmlToMarkdown = html => new TurndownService().turndown(html ?? '');

export const lintMarkdown = (markdown, preset) =>
  formatLintResults(lint({ strings: { content: markdown ?? '' }, config: lintConfigs[preset] })).join('\n');

export async function initializeCKEditor(elementId, content, component, licenseKey) {
  const editor = await ClassicEditor.create(document.getElementById(elementId), {
    licenseKey,
    plugins: [Essentials, Paragraph, Heading, Bold, Italic, Strikethrough, List, BlockQuote, CodeBlock, Table, TableToolbar, Markdown],
    toolbar: ['heading', ...Object.values(ckEditorCommands)],
    heading: { options: headingOptions },
    initialData: content
  });
  editor.model.document.on('change:data', () => component.invokeMethodAsync('OnEditorContentChanged', editor.getData()));
  return editor;
}

export const initializeMilkdownEditor = (elementId, content, component) => Editor.make()
  .config(ctx => {
    ctx.set(rootCtx, document.getElementById(elementId));
    ctx.set(defaultValueCtx, content);
    ctx.get(listenerCtx).markdownUpdated((_, markdown) => component.invokeMethodAsync('OnEditorContentChanged', markdown));
  })
  .use(commonmark).use(gfm).use(history).use(listener)
  .create();

const editors = {
  CKEditor: { getContent: editor => editor.getData(), execute: (editor, command) => editor.execute(ckEditorCommands[command]) },
  Milkdown: { getContent: editor => editor.action(getMarkdown()), execute: (editor, command) => editor.action(callCommand(milkdownCommands[command].key)) }
};

export const getContent = (editor, editorType) => editors[editorType].getContent(editor);

export const invokeEditorCommand = (editor, editorType, command) => editors[editorType].execute(editor, command);
